/*
 * Flips the global audio pause, which Runner shows as sound-off.
 */
using UnityEngine;

public class SoundMusicController : MonoBehaviour
{
	public static void SwotchON_OFFSound ()
	{
		AudioListener.pause = !AudioListener.pause;
	}
}
