/*
 * Holds the heart count and its maximum; NullReturnHearts refills the hearts to the maximum.
 */
using UnityEngine;

public class HealthController : MonoBehaviour
{
	public static HealthController instance;
	public int maxHearts = 3;
	public int hearts = 3;

	void Awake ()
	{
		instance = this;
	}

	public void NullReturnHearts ()
	{
		hearts = maxHearts;
	}
}
