/*
 * Sets the shared score multiplier to 2 on Awake and back to 1 in OnDisable.
 */
using UnityEngine;

public class OnPlayerScoreX2 : MonoBehaviour
{
	void Awake ()
	{
		StaticParams.scoreMultiplyer = 2;
	}

	void OnDisable ()
	{
		StaticParams.scoreMultiplyer = 1;
	}
}
