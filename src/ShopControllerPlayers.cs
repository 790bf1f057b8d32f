/*
 * Selects the saved player from list_Players and opens the player shop with every player visible.
 * It can also close the shop and hide every player except the chosen one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopControllerPlayers : MonoBehaviour
{
	public List<GameObject> list_Players = new List<GameObject> ();

	public void InitShop ()
	{
		// The saved index must lie within list_Players; an unsaved index reads as 0, the first
		// player.
		StaticParams.player = list_Players [PlayerPrefs.GetInt ("player")];
		StartShopPlayers ();
	}

	public void StartShopPlayers ()
	{
		Helpers.Find ("PanelShopPlayers").SetActive (true);
		foreach (GameObject _player in list_Players) {
			_player.SetActive (true);
		}
	}

	public void HideOtherPlayers ()
	{
		Helpers.Find ("PanelShopPlayers").SetActive (false);
		foreach (GameObject _player in list_Players) {
			if (_player != StaticParams.player)
				_player.SetActive (false);
		}
	}
}
