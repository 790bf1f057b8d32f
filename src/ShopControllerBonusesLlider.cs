/*
 * Works out bonus upgrade prices from the saved levels and shows or hides the bonus shop panel.
 */
using UnityEngine;

public class ShopControllerBonusesLlider : MonoBehaviour
{
	public int basePrice = 100;

	public void AwakeStorePrices (OnBonusForShop bonus)
	{
		bonus.level = PlayerPrefs.GetInt (bonus.name);
		// A saved level of 2 gives 100 × 3 = 300, and an unsaved bonus costs 100.
		bonus.price = basePrice * (bonus.level + 1);
	}

	public void StartShopBonuses ()
	{
		Helpers.Find ("PanelShopBonuses").SetActive (true);
	}

	public void HideShop ()
	{
		Helpers.Find ("PanelShopBonuses").SetActive (false);
	}
}
