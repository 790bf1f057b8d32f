/*
 * Builds the game scene in code. LoadScene clears the root objects, then Prefabs registers
 * placeholder prefabs with Resources, and Make creates the named objects, panels and buttons that
 * Runner clicks and prints. Components wake as they are added, so the camera carrying Controller
 * is created last, after every other object exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads the game scene as Unity would, its objects and the Resources prefabs built as
/// blank placeholders that carry the project's own components.
/// </summary>
public static class Scene
{
	public static void Build ()
	{
		// Destroys the roots left over from an earlier Build; Prefabs then replaces the Resources
		// entries by path.
		SceneManager.LoadScene ("game");
		Prefabs ();
		Make ("Directional Light", null, typeof(Light));
		Make ("StartPoint", null, typeof(StartPoint));
		Make ("GameTimer", null, typeof(GameTimer));
		Make ("HealthController", null, typeof(HealthController));
		Make ("TaskController", null, typeof(TaskController));
		Make ("Bonuses", null, typeof(Track));
		Transform _holder = Make ("AnimalsHolder", null).transform;
		for (int i = 0; i < 7; i++) {
			// The points alternate sides 20 apart: i = 0 at (-8, 0, 0), i = 1 at (8, 0, 20) and i
			// = 6 at (-8, 0, 120).
			Make ("AnimalPoint", _holder).transform.position = new Vector3 (i % 2 == 0 ? -8f : 8f, 0f, i * 20f);
		}
		Make ("ShopPlayersLookAt", null).transform.position = new Vector3 (0f, 1f, 0f);
		Make ("ShopBonusesElements", null).transform.position = new Vector3 (20f, 1f, 0f);

		Transform _panel = Make ("LoadPanel", null).transform;
		Make ("ProgressBarProcess", _panel, typeof(RectTransform), typeof(Image));
		Make ("TextLoading", _panel, typeof(Text));
		_panel = Make ("PanelShopPlayers", null).transform;
		// The first button's transform comes back, so the label below becomes a child of
		// ButtonPlay_players and Show prints ButtonPlay_Text="Play".
		Transform _play = Buttons (_panel, "ButtonPlay_players", "ButtonPaint", "ButtonSounds", "ButtonBackToMenu");
		Make ("ButtonPlay_Text", _play, typeof(Text)).GetComponent<Text> ().text = "Play";
		Buttons (Make ("PanelShopBonuses", null).transform, "ButtonShopBonusesBack");
		_panel = Make ("PanelInGame", null).transform;
		Make ("TextScore_InGame", _panel, typeof(Text));
		Make ("TextCoins_InGame", _panel, typeof(Text));
		Transform _control = Buttons (_panel, "ButtonChangeControl_InGame", "ButtonShowTasks_InGame", "ButtonStorymodeBack");
		// Both icons sit under ButtonChangeControl_InGame. Tilt starts shown, which matches
		// inputMode's default, Accelerometer, the enum's first value.
		Make ("ImageControlTouch", _control, typeof(Image)).SetActive (false);
		Make ("ImageControlTilt", _control, typeof(Image));
		_panel = Make ("PanelGameOver", null).transform;
		Make ("TextScoreGameOver", _panel, typeof(Text));
		Buttons (_panel, "ButtonRestart", "ButtonMenu", "ButtonRating");
		_panel = Make ("PanelGameOverClock", null).transform;
		Make ("TextGameOverClock", _panel, typeof(Text));
		Buttons (_panel, "ButtonWatchVideo");
		Buttons (null, "ButtonChangeShop");
		Make ("PanelColorChanger", null);
		Make ("ButtonPromo", null);
		// Starts inactive; the AutoFade coroutines in StaticParams switch it on and off.
		Make ("ImageFade", null, typeof(Image)).SetActive (false);

		GameObject _camera = Make ("Main Camera", null, typeof(StaticParams), typeof(SmoothFollow), typeof(ShopControllerPlayers), typeof(ShopControllerBonusesLlider), typeof(GoogleAnalyticsV4));
		// AddComponent wakes Controller before it returns, so Controller's Awake runs after the
		// other camera components and before componentAnalitycs is assigned.
		_camera.AddComponent<Controller> ().componentAnalitycs = _camera.GetComponent<GoogleAnalyticsV4> ();
	}

	/// <summary>
	/// Resources.Add takes each prefab and its children out of the scene, so the placeholders get
	/// no Update and are neither found nor shown until cloned.
	/// </summary>
	static void Prefabs ()
	{
		for (int i = 0; i < 4; i++) {
			GameObject _player = new GameObject ("player" + i, typeof(Animator), typeof(PlayerMoveVer3));
			Make ("LookAt", _player.transform).transform.position = new Vector3 (0f, 2f, 0f);
			Resources.Add ("player" + i, _player);
		}
		for (int i = 0; i < 5; i++) {
			Prefab ("Animals/Animal" + i, typeof(OtherAnimal));
		}
		for (int i = 0; i < 12; i++) {
			Prefab ("RoadElements/Candies/Candy_" + i, typeof(Animator));
		}
		foreach (string _bonus in new [] { "Bomb", "Magnet", "Shield", "Turbo", "ScoreX2", "CoinsX2" }) {
			Prefab ("RoadElements/" + _bonus, typeof(OnBonusForShop));
		}
		foreach (int i in new [] { 1, 2, 5 }) {
			Prefab ("Prefabs/Effects/Bonus" + i);
		}
		// Eight sections cover the low-memory setting of sectionsToLoad.
		for (int i = 0; i < 8; i++) {
			Prefab ("RoadElements/Section_" + i, typeof(Track));
		}
	}

	static void Prefab (string path, params Type[] components)
	{
		// The object takes the last path segment, so "RoadElements/Candies/Candy_3" becomes
		// "Candy_3"; a path with no '/' keeps its whole text.
		Resources.Add (path, new GameObject (path.Substring (path.LastIndexOf ('/') + 1), components));
	}

	static GameObject Make (string name, Transform parent, params Type[] components)
	{
		GameObject _go = new GameObject (name, components);
		_go.transform.parent = parent;
		return _go;
	}

	/// <summary>
	/// Makes a button for each name under the parent and returns the first one's transform.
	/// </summary>
	static Transform Buttons (Transform parent, params string[] names)
	{
		foreach (string _name in names) {
			Make (_name, parent, typeof(Button));
		}
		// Find searches the whole scene for an active object, so the first name must be unique and
		// its parent active; every parent here is active when built.
		return GameObject.Find (names [0]).transform;
	}
}
