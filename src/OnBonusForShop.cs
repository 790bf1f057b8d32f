/*
 * Holds a bonus's price and level, which ShopControllerBonusesLlider.AwakeStorePrices fills in.
 */
using UnityEngine;

public class OnBonusForShop : MonoBehaviour
{
	public int price;
	public int level;
}
