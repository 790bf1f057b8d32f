/*
 * Shows or hides its animal by switching its own GameObject on or off.
 */
using UnityEngine;

public class OtherAnimal : MonoBehaviour
{
	public void HideAnimal ()
	{
		gameObject.SetActive (false);
	}

	public void ShowAnimal ()
	{
		gameObject.SetActive (true);
	}
}
