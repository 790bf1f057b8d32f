/*
 * Sets the shared coin multiplier to 2 on Awake and back to 1 in OnDisable.
 */
using UnityEngine;

public class OnPlayerCoinsX2 : MonoBehaviour
{
	void Awake ()
	{
		StaticParams.coinsMultiplyer = 2;
	}

	void OnDisable ()
	{
		StaticParams.coinsMultiplyer = 1;
	}
}
