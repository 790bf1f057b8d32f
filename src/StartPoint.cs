/*
 * Registers itself as the shared instance and moves every shop player to its own position.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour
{
	public static StartPoint instance;

	void Awake ()
	{
		instance = this;
	}

	public void ReturnAll ()
	{
		foreach (GameObject _player in Controller.instance.GetComponent<ShopControllerPlayers> ().list_Players) {
			_player.transform.position = transform.position;
		}
	}
}
