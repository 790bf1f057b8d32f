/*
 * Holds game-wide static state: the chosen player, the input mode, the score and its multipliers,
 * and the game-over and load flags. Per-instance lists hold prefabs on the camera's component. Its
 * helpers give a shuffled index array, fade coroutines that run through ImageFade, and a saved key
 * counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StaticParams : MonoBehaviour
{
	public enum MobileInputMode
	{
		Accelerometer,
		Touch
	}

	/// <summary>
	/// Starts as Accelerometer, the enum's first value.
	/// </summary>
	public static MobileInputMode inputMode;

	public static GameObject player;
	public static GameObject srcBonus1;
	public static GameObject srcBonus2;
	public static GameObject srcBonus5;

	// Update must not bend the world before Loader has made the curved-world controller.
	public static bool isGameOver = true;
	public static bool isLoadCompleted;

	public static float score;
	public static float scoreInMemory;
	public static int scoreMultiplyer = 1;
	public static int coinsMultiplyer = 1;
	public static float speedMultiplyer = 1f;

	public List<GameObject> list_Candies = new List<GameObject> ();
	public List<GameObject> list_Animals_Source = new List<GameObject> ();
	public List<GameObject> list_Bonuses = new List<GameObject> ();
	public List<OtherAnimal> list_Animals_OnScene = new List<OtherAnimal> ();

	/// <summary>
	/// A Fisher–Yates shuffle: j is drawn from 0..i because Range's upper bound is exclusive. For n
	/// = 3 the result is a permutation of 0, 1 and 2; n = 0 or 1 comes back unchanged.
	/// </summary>
	public static int[] GenerateRandomMas (int n)
	{
		int[] _mas = new int[n];
		for (int i = 0; i < n; i++) {
			_mas [i] = i;
		}
		for (int i = n - 1; i > 0; i--) {
			int _j = Random.Range (0, i + 1);
			int _tmp = _mas [i];
			_mas [i] = _mas [_j];
			_mas [_j] = _tmp;
		}
		return _mas;
	}

	/// <summary>
	/// Needs a MonoBehaviour to run it; fades the overlay to clear and switches it off after one
	/// second.
	/// </summary>
	public static IEnumerator AutoFade ()
	{
		Image _fade = (Image)Helpers.Find ("ImageFade", typeof(Image));
		_fade.gameObject.SetActive (true);
		_fade.CrossFadeAlpha (0f, 1f, false);
		yield return new WaitForSeconds (1f);
		_fade.gameObject.SetActive (false);
	}

	public static IEnumerator AutoFade (string level, bool storyMode)
	{
		Image _fade = (Image)Helpers.Find ("ImageFade", typeof(Image));
		_fade.gameObject.SetActive (true);
		_fade.CrossFadeAlpha (1f, 1f, false);
		yield return new WaitForSeconds (1f);
		// The story flag is set only after the one-second fade, just before the new scene loads.
		Controller.isStoryMode = storyMode;
		SceneManager.LoadScene (level);
	}

	public static void DropKey ()
	{
		// A key that was never saved reads as 0, so the first key stores 1.
		PlayerPrefs.SetInt ("keys", PlayerPrefs.GetInt ("keys") + 1);
		PlayerPrefs.Save ();
	}
}
