/*
 * Runs one Unity game scene through loading, the shops, an endless run and game over. Awake caches
 * UI objects found by name with Helpers.Find and sizes fonts from the screen width. Start wires
 * the buttons, sets up the ad and push plugins and starts Loader. Loader loads resources one step
 * per frame, fills the lists on StaticParams and moves the progress bar, then sets
 * StaticParams.isLoadCompleted, shows the player shop and starts TrackWorker, which moves road
 * sections the player has passed back to the front. StartGame, GoToMainMenu, GameOver and the
 * rewarded-video callbacks switch the scene between states kept in currentGameMenu and the static
 * StaticParams.isGameOver.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using VacuumShaders.CurvedWorld;

using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;


/// <summary>
/// Scene controller that also takes Appodeal's rewarded-video callbacks; InitPlugins registers it
/// with Appodeal.setRewardedVideoCallbacks.
/// </summary>
public class Controller : MonoBehaviour , IRewardedVideoAdListener
{
	/// <summary>
	/// Signature for both static events: no arguments and no return value.
	/// </summary>
	public delegate void delGameOver();

	/// <summary>
	/// GameOver invokes this event directly with no null check, so it needs at least one subscriber
	/// by the time a run ends.
	/// </summary>
	public static event delGameOver OnGameOver;
	public static event delGameOver OnGameStarted;

	/// <summary>
	/// When true, Loader calls StartGame as soon as loading finishes, and the restart button
	/// replays the run through RestartStoryMode instead of returning to the shop.
	/// </summary>
	public static bool isStoryMode;

	/// <summary>
	/// Set in Awake, so other scripts can reach the most recently awakened controller.
	/// </summary>
	public static Controller instance;

	/// <summary>
	/// Number of Section_N prefabs Loader instantiates, from index 0 to sectionsToLoad - 1. Loader
	/// divides 80 by it, so it must not be zero. Awake raises it to 8 on low-memory devices.
	/// </summary>
	public int sectionsToLoad = 3;
	/// <summary>
	/// Loader's player loop is inclusive, so the default of 3 loads player0 through player3, which
	/// is four models.
	/// </summary>
	public int playersToLoad = 3;
	public int bonusesToLoad = 4;
	/// <summary>
	/// Loader loads Candy_0 up to Candy_(candiesToLoad - 1).
	/// </summary>
	public int candiesToLoad = 12;

	/// <summary>
	/// Decides what ButtonChangeShopState toggles and what Escape does in Update.
	/// </summary>
	public GameMenu currentGameMenu;
	private GameObject goButtonChangeShop;

	[HideInInspector]
	public GameObject
		startPlatform;

	/// <summary>
	/// Bonus objects spawned during a run. NullParams destroys each of them and then clears the
	/// list.
	/// </summary>
	public List<GameObject> list_BonusesOnScene = new List<GameObject> ();
	/// <summary>
	/// Static, so it outlives this component. Loader clears it before refilling it, and OnDisable
	/// parks every entry at z = -3000.
	/// </summary>
	public static List<GameObject> list_ActiveSections = new List<GameObject> ();

	/// <summary>
	/// Target for the curved world's Y bend, either 6 or -6. Update eases the bend toward it, and
	/// CurvedChanger flips its sign once the bend has reached it.
	/// </summary>
	private float lerpToY = 6f;

	/// <summary>
	/// Z position that TrackWorker uses to place the next recycled section. It starts at 0 and
	/// grows by twice a section's terrainSizeZ on each recycle.
	/// </summary>
	private float lastZpos;

	CurvedWorld_Controller curvedController;
	float lerpToX;

	private StaticParams staticParams;
	[HideInInspector]
	public SmoothFollow
		cameraScript;

	private GameObject goButtonPromo;
	private GameObject goPanelGameover;
	private GameObject goPanelInGame;

	private GameObject goPanelShopPlayers;
	private GameObject goPanelShopBonuses;
	private GameObject goPanelLoading;
	private GameObject goPanelPanelGameOverClock;
	private GameObject goPanelColorChanger;
	private GameObject goPanelStorymode;


	private GameObject ButtonPlay_players;

	Button btnRestart;
	Button btnRating;
	Button btnMenu;
	Button btnPlay;
	Button btnButtonWatchVideo;
	Button btnButtonShopBonusesBack;
	Button btnButtonPaint;
	Button btnButtonShowTasks_InGame;
	Button ButtonStorymodeBack;
	Button ButtonChangeControl_InGame;

	Transform shopPlayersLookAt;
	Transform shopBonusesElements;

	Text textScore_InGame;
	Text textCoins_InGame;
	Text textScoreGameOver;
	Text textLoading;
	Text ButtonPlay_Text;
	Text textTextGameOverClock;

	RectTransform RectTransformImage_ProgressBarProcess;

	/// <summary>
	/// Drives the "Loading... N%" text and the bar's X scale, which is loadPercent * 0.01. For
	/// example, 35 gives a scale of 0.35.
	/// </summary>
	int loadPercent = 0;
	/// <summary>
	/// Set by the watch-video button. WaitWorWathVideoPressed reads it after its 4 second wait to
	/// decide whether to go back to the menu, then clears it.
	/// </summary>
	bool onButtonVideoPressed = false;

	public GoogleAnalyticsV4 componentAnalitycs;

	private AdmobVNTIS_Interstitial interstital;

	/// <summary>
	/// The section indices in shuffled order, rebuilt on every TrackWorker tick.
	/// </summary>
	private int[] randomMas;

	/// <summary>
	/// Passed to Appodeal.initialize in InitPlugins.
	/// </summary>
	private string appKey = "YOUR_APPODEAL_APP_KEY";
	/// <summary>
	/// Supplies the random sort keys that TrackWorker uses to shuffle section indices.
	/// </summary>
	private System.Random random = new System.Random ();

	// Use this for initialization
	void Awake ()
	{
		// Assigned before anything else so the static handle is ready before Start runs on any
		// object.
		instance = this;

		// Below 512 MB of system memory, the directional light's shadows are turned off and 8
		// sections are loaded instead of the inspector value.
		if (SystemInfo.systemMemorySize < 512) {
			GameObject.Find ("Directional Light").GetComponent<Light> ().shadows = LightShadows.None;
			sectionsToLoad = 8;

		}
		((GameObject)Helpers.Find ("LoadPanel", typeof(GameObject))).SetActive (true);
		// The bar's X scale is used as its fill fraction: 0 is empty and 1 is full.
		RectTransformImage_ProgressBarProcess = (RectTransform)Helpers.Find ("ProgressBarProcess", typeof(RectTransform));

		// These panels are cached once because the button handlers and state methods switch them
		// on and off many times.
		goPanelLoading = Helpers.Find ("LoadPanel");
		goButtonChangeShop = Helpers.Find ("ButtonChangeShop");
		goPanelGameover = Helpers.Find ("PanelGameOver");
		goPanelInGame = Helpers.Find ("PanelInGame");
		goPanelShopPlayers = Helpers.Find ("PanelShopPlayers");
		goPanelShopBonuses = Helpers.Find ("PanelShopBonuses");
		goPanelPanelGameOverClock = Helpers.Find ("PanelGameOverClock");
		goPanelColorChanger = Helpers.Find ("PanelColorChanger");    
		goButtonPromo = Helpers.Find ("ButtonPromo");   
		// Looks up the same "ButtonPromo" name as the line above it.
		goPanelStorymode = Helpers.Find ("ButtonPromo");   
	

		ButtonPlay_players = Helpers.Find ("ButtonPlay_players");   

		textScore_InGame = (Text)Helpers.Find ("TextScore_InGame", typeof(Text));
		textCoins_InGame = (Text)Helpers.Find ("TextCoins_InGame", typeof(Text));
		// Font size scales with screen width through integer division; on a 1080 px wide screen
		// this gives 1080 / 25 = 43.
		textScore_InGame.fontSize = Screen.width / 25;
		textCoins_InGame.fontSize = Screen.width / 25;

		textTextGameOverClock = (Text)Helpers.Find ("TextGameOverClock", typeof(Text));
		textTextGameOverClock.fontSize = Screen.width / 15;

		textScoreGameOver = (Text)Helpers.Find ("TextScoreGameOver", typeof(Text));
		textScoreGameOver.fontSize = Screen.width / 20;

		textLoading = (Text)Helpers.Find ("TextLoading", typeof(Text));
		textLoading.fontSize = Screen.width / 25;

		ButtonPlay_Text = (Text)Helpers.Find ("ButtonPlay_Text", typeof(Text));
		ButtonPlay_Text.fontSize = Screen.width / 20;

		shopPlayersLookAt = (Transform)Helpers.Find ("ShopPlayersLookAt", typeof(Transform));
		shopBonusesElements = (Transform)Helpers.Find ("ShopBonusesElements", typeof(Transform));

		// The play button is the Button component on the same object as ButtonPlay_players, which
		// the paint toggle hides and shows.
		btnPlay = (Button)Helpers.Find ("ButtonPlay_players", typeof(Button));

		btnButtonWatchVideo = (Button)Helpers.Find ("ButtonWatchVideo", typeof(Button));
		btnButtonShopBonusesBack = (Button)Helpers.Find ("ButtonShopBonusesBack", typeof(Button));

		btnButtonPaint = (Button)Helpers.Find ("ButtonPaint", typeof(Button));

		btnButtonShowTasks_InGame = (Button)Helpers.Find ("ButtonShowTasks_InGame", typeof(Button));


		ButtonStorymodeBack = (Button)Helpers.Find ("ButtonStorymodeBack", typeof(Button));
	
	
	
		ButtonChangeControl_InGame = (Button)Helpers.Find ("ButtonChangeControl_InGame", typeof(Button));
	}

	/// <summary>
	/// Start runs after every Awake, so all the cached UI references are already set. It then gets
	/// sibling components, wires the buttons, sets up the plugins and starts the loader and the
	/// fade.
	/// </summary>
	void Start ()
	{
		goPanelInGame.SetActive (false);

		staticParams = GetComponent<StaticParams> ();
		cameraScript = GetComponent<SmoothFollow> ();
		cameraScript.lookInFace = true;
		// The camera looks at the player shop until StartGame retargets it.
		cameraScript.target = shopPlayersLookAt;
		Buttons ();
		InitPlugins ();
		// Loader spreads its loading across frames so the progress bar can redraw between steps.
		StartCoroutine (Loader ());
		StartCoroutine (StaticParams.AutoFade ());
	}

	/// <summary>
	/// Attaches a click handler to each UI button, then hides the panels. Loader shows the player
	/// shop and the shop switch button once loading is complete.
	/// </summary>
	void Buttons ()
	{

		btnMenu = Helpers.Find ("ButtonMenu").GetComponent<Button> ();
		btnRating = Helpers.Find ("ButtonRating").GetComponent<Button> ();
		btnRestart = Helpers.Find ("ButtonRestart").GetComponent<Button> ();

		// Toggles between accelerometer and touch input and shows the icon that matches the new
		// mode.
		ButtonChangeControl_InGame.onClick.AddListener (delegate {

			if (StaticParams.inputMode == StaticParams.MobileInputMode.Accelerometer) {
				StaticParams.inputMode = StaticParams.MobileInputMode.Touch;
				Helpers.Find ("ImageControlTouch").SetActive (true);
				Helpers.Find ("ImageControlTilt").SetActive (false);
			} else {
				StaticParams.inputMode = StaticParams.MobileInputMode.Accelerometer;
				Helpers.Find ("ImageControlTouch").SetActive (false);
				Helpers.Find ("ImageControlTilt").SetActive (true);
			}
		});

		(Helpers.Find ("ButtonBackToMenu", typeof(Button)) as Button).onClick.AddListener (delegate {
			// Fades out to the "mainmenu" scene.
			StartCoroutine (StaticParams.AutoFade ("mainmenu", false));
		});

		btnMenu.onClick.AddListener (delegate {
			GoToMainMenu ();
		});

		// Activates Play Games and signs the user in if needed, then reports the stored best
		// score. The leaderboard UI opens only after the report succeeds.
		btnRating.onClick.AddListener (delegate {

			// Activate the Google Play Games platform
			GooglePlayGames.PlayGamesPlatform.Activate ();

			// authenticate user:
			if (!Social.localUser.authenticated)
				Social.localUser.Authenticate ((bool success) => {
					// The score is reported inside the authentication callback, or right away if
					// the user is already signed in.
					if (Social.localUser.authenticated)
						Social.ReportScore (PlayerPrefs.GetInt ("BestScore"), "YOUR_LEADERBOARD_ID", delegate(bool success2) {
							if (success2) {
								((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
							}
						});
				});
			else
				Social.ReportScore (PlayerPrefs.GetInt ("BestScore"), "YOUR_LEADERBOARD_ID", delegate(bool success) {
					if (success) {
						((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
					}
				});

		});
		// Story mode replays the level straight away; otherwise the player returns to the shop.
		btnRestart.onClick.AddListener (delegate {
			if (isStoryMode) {
				StartCoroutine (RestartStoryMode ());
			} else {
				GoToMainMenu ();
			}
		});

		// Both this button and the bonus shop's back button call the same toggle, which flips
		// between the player shop and the bonus shop.
		goButtonChangeShop.GetComponent<Button> ().onClick.AddListener (delegate {
			ButtonChangeShopState ();
		});
		btnButtonShopBonusesBack.onClick.AddListener (delegate {
			ButtonChangeShopState ();
		});
		btnPlay.onClick.AddListener (delegate {
			StartGame ();
		});
		Helpers.Find ("ButtonSounds").GetComponent<Button> ().onClick.AddListener (delegate {
			SoundMusicController.SwotchON_OFFSound ();
		}
		);
		// The flag is set before the ad is shown so that WaitWorWathVideoPressed does not send the
		// player to the menu. Play resumes only when Appodeal calls onRewardedVideoFinished.
		btnButtonWatchVideo.onClick.AddListener (delegate {
			onButtonVideoPressed = true;
			goPanelPanelGameOverClock.SetActive (false);
			goPanelGameover.SetActive (true);
			Appodeal.show (Appodeal.REWARDED_VIDEO);
		});
		// While the color panel is open, the play button is hidden; closing the panel brings it
		// back.
		btnButtonPaint.onClick.AddListener (delegate {
			if (goPanelColorChanger.activeInHierarchy) {
				goPanelColorChanger.SetActive (false);
				ButtonPlay_players.SetActive (true);
			} else {
				goPanelColorChanger.SetActive (true);
				ButtonPlay_players.SetActive (false);
			}
		});

		// Marks the run as over so Update stops bending the world and updating scores, resets the
		// run state, then fades to the "map" scene.
		ButtonStorymodeBack.onClick.AddListener (delegate { 
			StaticParams.isGameOver = true;
			NullParams ();
			StartCoroutine (StaticParams.AutoFade ("map", true));
		});

		goPanelShopPlayers.SetActive (true);
		goPanelGameover.SetActive (false);
		goPanelShopPlayers.SetActive (false);
		goPanelShopBonuses.SetActive (false);
		goButtonChangeShop.SetActive (false);
		goPanelPanelGameOverClock.SetActive (false);
		goPanelColorChanger.SetActive (false);


	}

	/// <summary>
	/// list_ActiveSections is static and outlives this object, so its sections are moved far behind
	/// the road at z = -3000 when this component is disabled.
	/// </summary>
	void OnDisable ()
	{
		if (list_ActiveSections.Count > 0) {
			foreach (GameObject go in list_ActiveSections) {
				go.transform.position = new Vector3 (0f, 0f, -3000f);
			}
		}
	}

	/// <summary>
	/// Waits for the end of a frame between each step, so the reset, the return to the menu and the
	/// new start each take effect in a separate frame.
	/// </summary>
	IEnumerator RestartStoryMode ()
	{
		yield return new WaitForEndOfFrame ();
		NullParams ();
		yield return new WaitForEndOfFrame ();
		GoToMainMenu ();
		yield return new WaitForEndOfFrame ();
		StartGame ();
	}


	/// <summary>
	/// Reports progress in stages: 15% after candies, 35% after animals, up to 80% across sections,
	/// a few points per player model, then 95% to 100% across the six bonus prefabs.
	/// </summary>
	IEnumerator Loader ()
	{
		yield return new WaitForEndOfFrame ();
		StaticParams.srcBonus1 = Resources.Load<GameObject> ("Prefabs/Effects/Bonus1");
		StaticParams.srcBonus2 = Resources.Load<GameObject> ("Prefabs/Effects/Bonus2");
		StaticParams.srcBonus5 = Resources.Load<GameObject> ("Prefabs/Effects/Bonus5");

		// Loads one candy prefab per frame. The coins are created only after the whole candy list
		// is filled.
		for (int i = 0; i < candiesToLoad; i++) {
			staticParams.list_Candies.Add (Resources.Load ("RoadElements/Candies/Candy_" + i) as GameObject);
			yield return new WaitForEndOfFrame ();

		}
		GameObject.Find ("Bonuses").GetComponent<Track> ().InstantiateCoins ();


		loadPercent = 15;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);

		// Loads the five animal prefabs, Animal0 to Animal4.
		for (int i = 0; i < 5; i++) {
			staticParams.list_Animals_Source.Add (Resources.Load ("Animals/Animal" + i) as GameObject);
			yield return new WaitForEndOfFrame ();
		}

		// Every child transform whose name contains "AnimalPoint" gets a randomly chosen animal,
		// parented to that point and hidden. The loop yields a frame for every transform it
		// visits, including ones that don't match.
		foreach (Transform _animalPoint in GameObject.Find("AnimalsHolder").GetComponentsInChildren<Transform>()) {
			if (_animalPoint.name.Contains ("AnimalPoint")) {                
					var anima = Instantiate (staticParams.list_Animals_Source [UnityEngine.Random.Range (0, staticParams.list_Animals_Source.Count)]);
					anima.transform.position = _animalPoint.transform.position;
					anima.transform.parent = _animalPoint.transform;
					staticParams.list_Animals_OnScene.Add (anima.GetComponent<OtherAnimal> ());
					anima.GetComponent<OtherAnimal> ().HideAnimal ();
			

			}
			yield return new WaitForEndOfFrame ();
		}

		// Uses the first half of the index array from GenerateRandomMas to pick which animals to
		// show. With integer division, 7 animals on scene means 3 are shown.
		int[] ransMas = StaticParams.GenerateRandomMas (staticParams.list_Animals_OnScene.Count);
		int max = staticParams.list_Animals_OnScene.Count / 2;
		for (int i = 0; i < max; i++) {
			staticParams.list_Animals_OnScene [ransMas [i]].ShowAnimal ();

		}

		loadPercent = 35;

		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		yield return new WaitForEndOfFrame ();


		int count = 0;
		// Splits 80 points across the sections, clamped to the 35 to 80 range. With 3 sections, 80
		// / 3 = 26, so progress goes 61, then 80 (87 clamped), then 80.
		int percentToAdd = 80 / sectionsToLoad;
		list_ActiveSections.Clear ();
		while (count < sectionsToLoad) {
			list_ActiveSections.Add (GameObject.Instantiate (Resources.Load ("RoadElements/Section_" + count.ToString ()) as GameObject));
			loadPercent = Mathf.Clamp (loadPercent + percentToAdd, 35, 80);
			textLoading.text = "Loading... " + loadPercent.ToString () + "%";
			RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
			count++;

			yield return new WaitForEndOfFrame ();
		}

	
		count = 0;
		loadPercent = 80;
		// Splits 10 points across the inclusive player loop. With playersToLoad = 3, 10 / 4 = 2,
		// so progress goes 82, 84, 86, 88.
		percentToAdd = 10 / (playersToLoad + 1);
		while (count <= playersToLoad) {            
			GameObject go = GameObject.Instantiate (Resources.Load ("player" + count.ToString ()) as GameObject);
			go.name = "player" + count.ToString ();
			GetComponent<ShopControllerPlayers> ().list_Players.Add (go);
			// Indexing by count assumes list_Players was empty before this loop, so each new
			// model's position matches its number.
			GetComponent<ShopControllerPlayers> ().list_Players [count].SetActive (true);
			loadPercent += percentToAdd;
			textLoading.text = "Loading... " + loadPercent.ToString () + "%";
			RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
			count++;

			yield return new WaitForEndOfFrame ();
		}

		yield return new WaitForEndOfFrame ();
		// The shop is set up only after every player model is in list_Players.
		GetComponent<ShopControllerPlayers> ().InitShop ();

		yield return new WaitForEndOfFrame ();
		GameObject mainCam = GameObject.Find ("Main Camera");
		// The curved-world components are added at runtime, with a frame between them. X and Z
		// bends are fixed at -5, while Update animates the Y bend.
		mainCam.AddComponent<CurvedWorld_Controller> ();

		yield return new WaitForEndOfFrame ();
		mainCam.AddComponent<CurvedWorld_EagleEye> ();

		mainCam.GetComponent<CurvedWorld_Controller> ()._V_CW_Bend_X = -5f;
		mainCam.GetComponent<CurvedWorld_Controller> ()._V_CW_Bend_Z = -5f;
		curvedController = mainCam.GetComponent<CurvedWorld_Controller> ();

		count = 0;
		loadPercent = 95;
		percentToAdd = 70;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);

		GameObject ballons = GameObject.Find ("ShopBonusesElements");

		GameObject tmpSource;

		// Each bonus prefab registers its price with the bonus shop and is added to list_Bonuses.
		// This fixes the list order: Bomb, Magnet, Shield, Turbo, ScoreX2, CoinsX2.
		tmpSource = Resources.Load ("RoadElements/Bomb") as GameObject;
		GetComponent<ShopControllerBonusesLlider> ().AwakeStorePrices (tmpSource.GetComponent<OnBonusForShop> ());
		staticParams.list_Bonuses.Add (tmpSource);
       
		loadPercent = 96;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		yield return new WaitForEndOfFrame ();

		tmpSource = Resources.Load ("RoadElements/Magnet") as GameObject;
		GetComponent<ShopControllerBonusesLlider> ().AwakeStorePrices (tmpSource.GetComponent<OnBonusForShop> ());
		staticParams.list_Bonuses.Add (tmpSource);

		loadPercent = 97;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		yield return new WaitForEndOfFrame ();

		tmpSource = Resources.Load ("RoadElements/Shield") as GameObject;
		GetComponent<ShopControllerBonusesLlider> ().AwakeStorePrices (tmpSource.GetComponent<OnBonusForShop> ());
		staticParams.list_Bonuses.Add (tmpSource);
 
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		yield return new WaitForEndOfFrame ();

		tmpSource = Resources.Load ("RoadElements/Turbo") as GameObject;
		GetComponent<ShopControllerBonusesLlider> ().AwakeStorePrices (tmpSource.GetComponent<OnBonusForShop> ());
		staticParams.list_Bonuses.Add (tmpSource);
		loadPercent = 99;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		yield return new WaitForEndOfFrame ();

		tmpSource = Resources.Load ("RoadElements/ScoreX2") as GameObject;
		GetComponent<ShopControllerBonusesLlider> ().AwakeStorePrices (tmpSource.GetComponent<OnBonusForShop> ());
		staticParams.list_Bonuses.Add (tmpSource);
		loadPercent = 99;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		yield return new WaitForEndOfFrame ();

		tmpSource = Resources.Load ("RoadElements/CoinsX2") as GameObject;
		GetComponent<ShopControllerBonusesLlider> ().AwakeStorePrices (tmpSource.GetComponent<OnBonusForShop> ());
		staticParams.list_Bonuses.Add (tmpSource);
		loadPercent = 100;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);

		yield return new WaitForEndOfFrame ();
		loadPercent = 100;
		textLoading.text = "Loading... " + loadPercent.ToString () + "%";
		RectTransformImage_ProgressBarProcess.localScale = new Vector3 (loadPercent * 0.01f, RectTransformImage_ProgressBarProcess.localScale.y, RectTransformImage_ProgressBarProcess.localScale.z);
		// Flags that loading is complete, reveals the shop, removes the loading panel and frees
		// assets that were loaded but not kept.
		StaticParams.isLoadCompleted = true;
		goPanelShopPlayers.SetActive (true);
		goButtonChangeShop.SetActive (true);
		goPanelLoading.SetActive (false);
		Resources.UnloadUnusedAssets ();
		Debug.Log ("end");

		// Runs the plugin setup again, after the call already made from Start.
		InitPlugins ();

		if (isStoryMode) {
			StartGame ();
		}
		// Resets the start point before TrackWorker begins recycling sections.
		StartPoint.instance.ReturnAll ();
		StartCoroutine (TrackWorker ());
	}

	/// <summary>
	/// Registers this object for rewarded-video callbacks before initializing Appodeal, then starts
	/// OneSignal with HandleNotification as its handler.
	/// </summary>
	private void InitPlugins ()
	{
		Appodeal.setRewardedVideoCallbacks (this);
		Appodeal.initialize (appKey, Appodeal.REWARDED_VIDEO);
		OneSignal.Init ("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
	}


	/// <summary>
	/// Adds the notification's "money" value to the saved balance; for example, a saved 100 plus
	/// "50" gives 150. If the value isn't a valid integer, int.Parse throws and the balance stays
	/// as it was.
	/// </summary>
	static void HandleNotification (string message,
	                               Dictionary<string, object> additionalData, bool isActive)
	{			
		// Money is added only when a "money" key exists, and only that key's value is parsed with
		// int.Parse. Other keys are ignored.
		if (additionalData != null && additionalData.ContainsKey ("money")) {
			int _money = PlayerPrefs.GetInt ("money");
			_money += int.Parse (additionalData ["money"].ToString ());
			PlayerPrefs.SetInt ("money", _money);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Toggles only between the two shop states, moving the camera and switching face-on view to
	/// match. During a run the call does nothing.
	/// </summary>
	public void ButtonChangeShopState ()
	{
		if (currentGameMenu == GameMenu.shopPlayer) {
			Debug.Log ("Message");
			GetComponent<ShopControllerBonusesLlider> ().StartShopBonuses ();
			GetComponent<ShopControllerPlayers> ().HideOtherPlayers ();
			currentGameMenu = GameMenu.shopBonus;
			cameraScript.target = shopBonusesElements;
			cameraScript.lookInFace = false;

		} else if (currentGameMenu == GameMenu.shopBonus) {
			GetComponent<ShopControllerBonusesLlider> ().HideShop ();
				
			GetComponent<ShopControllerPlayers> ().StartShopPlayers ();
			currentGameMenu = GameMenu.shopPlayer;
			cameraScript.target = shopPlayersLookAt;
			cameraScript.lookInFace = true;
		}
	}

	/// <summary>
	/// Starts a run: hides the shop switch button, sets the player running, makes the player the
	/// curve pivot, resets run state, pulls the road sections back and restarts the bend timer.
	/// </summary>
	public void StartGame ()
	{
		goButtonChangeShop.SetActive (false);
		GetComponent<ShopControllerPlayers> ().HideOtherPlayers ();
		currentGameMenu = GameMenu.game;
		StaticParams.isGameOver = false;
		cameraScript.enabled = true;
		// Needs StaticParams.player to be set, which the shop is expected to do before the play
		// button can be pressed.
		StaticParams.player.GetComponent<Animator> ().Play ("Run");
		curvedController.pivotPoint = StaticParams.player.transform;
		cameraScript.lookInFace = false;
		goPanelInGame.SetActive (true);

		StaticParams.isGameOver = false;
		NullParams ();

		// Every section moves to z = -222 and keeps its x and y.
		foreach (GameObject go in list_ActiveSections) {
			go.transform.position = new Vector3 (go.transform.position.x, go.transform.position.y, -222f);           
		}

		// The coroutine is stopped and started by name, which lets the string form of
		// StopCoroutine end an earlier CurvedChanger before a new one starts.
		StopCoroutine ("CurvedChanger");
		StartCoroutine ("CurvedChanger");

		// The camera follows the player's child named "LookAt". If there are several, the last one
		// found is used.
		foreach (Transform _tra in StaticParams.player.GetComponentsInChildren<Transform>()) {
			if (_tra.name == "LookAt") {
				cameraScript.target = _tra;
			}
		}
	}

	/// <summary>
	/// Puts the player back at the origin with a stand-up animation, points the camera at the
	/// player shop and shows the shop UI again.
	/// </summary>
	void GoToMainMenu ()
	{
		goPanelGameover.SetActive (false);
		StaticParams.player.transform.position = Vector3.zero;
		StaticParams.player.GetComponent<Animator> ().Play ("standUpFromBack");
		cameraScript.target = shopPlayersLookAt;
		cameraScript.lookInFace = true;
		GetComponent<ShopControllerPlayers> ().StartShopPlayers ();
		currentGameMenu = GameMenu.shopPlayer;
		goButtonChangeShop.SetActive (true);
		goPanelInGame.SetActive (false);
	}

	/// <summary>
	/// If a rewarded video is ready, shows the offer panel and waits for the player's choice.
	/// Otherwise it shows game over right away, saves a new best score, shows an interstitial and
	/// checks whether the score should be reported. Both paths raise OnGameOver and then check
	/// tasks.
	/// </summary>
	public void GameOver ()
	{
		if (Appodeal.isLoaded (Appodeal.REWARDED_VIDEO)) {
			goPanelPanelGameOverClock.SetActive (true);
			textTextGameOverClock.text = "Save your score: " + ((int)StaticParams.score).ToString () + "\nAnd continue!";
			StartCoroutine (WaitWorWathVideoPressed (string.Empty));
		} else {
			goPanelGameover.SetActive (true);

			if (PlayerPrefs.GetInt ("BestScore") < StaticParams.score) {
				// Counts new best scores. CheckIsTimeToReportScore reports after more than two of
				// them.
				timeToReportScore++;
				PlayerPrefs.SetInt ("BestScore", (int)StaticParams.score);
			}
			textScoreGameOver.text = "Score: " + ((int)StaticParams.score).ToString () + "\nBest: " + PlayerPrefs.GetInt ("BestScore");

			ManagerGoogle.ShowInterstital ();

			CheckIsTimeToReportScore ();
		}

		OnGameOver ();
		TaskController.instance.OnGameoverCheckCompletedTasks ();
	}


	/// <summary>
	/// Gives the player 4 seconds to press the watch-video button, with the tasks button disabled
	/// meanwhile. If they don't press it, the best score is saved and the game returns to the menu
	/// with an interstitial.
	/// </summary>
	IEnumerator WaitWorWathVideoPressed (string _string)
	{
		textScoreGameOver.text = "Waiting for video...";
		btnButtonShowTasks_InGame.interactable = false;
		yield return new WaitForSeconds (4f);
		if (!onButtonVideoPressed) {
			if (PlayerPrefs.GetInt ("BestScore") < StaticParams.score) {
				timeToReportScore ++;
				PlayerPrefs.SetInt ("BestScore", (int)StaticParams.score);
			}
			goPanelPanelGameOverClock.SetActive (false);
			GoToMainMenu ();

			ManagerGoogle.ShowInterstital ();
			CheckIsTimeToReportScore ();
		}
		btnButtonShowTasks_InGame.interactable = true;
		onButtonVideoPressed = false;


		yield return null;
	}

	/// <summary>
	/// Hides the game-over panel and waits 1 second before reviving the player.
	/// </summary>
	public IEnumerator VideoClosed ()
	{
		goPanelGameover.SetActive (false);
		yield return new WaitForSeconds (1);
		ContinueAfterVideo ();
	}

	/// <summary>
	/// Revives the player without resetting the score: it restarts the player's movement, hearts,
	/// bend timer and the 30 second game timer.
	/// </summary>
	public void ContinueAfterVideo ()
	{
		goPanelGameover.SetActive (false);
		PlayerMoveVer3 _pm = StaticParams.player.GetComponent<PlayerMoveVer3> ();
		StartCoroutine (_pm.Alive ());
		_pm.NullParams ();
		StopCoroutine ("CurvedChanger");
		StartCoroutine ("CurvedChanger");
		HealthController.instance.NullReturnHearts ();
		GameTimer.instance.ResetTimer (30f);
	}

	/// <summary>
	/// Clears all per-run state: score and multipliers, player bonus components, magnet flags,
	/// effect children, spawned bonuses, hearts, the start point and the game timer.
	/// </summary>
	void NullParams ()
	{
		StaticParams.score = 0;
		StaticParams.scoreMultiplyer = 1;
		StaticParams.coinsMultiplyer = 1;
		StaticParams.speedMultiplyer = 1f;
		StaticParams.scoreInMemory = 0;
		StaticParams.player.GetComponent<PlayerMoveVer3> ().god = false;


		// A Unity component converts to a bool, so each check is true only when that component is
		// still attached.
		if (StaticParams.player.GetComponent<OnPlayerScoreX2> ()) {
			Destroy (StaticParams.player.GetComponent<OnPlayerScoreX2> ());
		}
		if (StaticParams.player.GetComponent<OnPlayerCoinsX2> ()) {
			Destroy (StaticParams.player.GetComponent<OnPlayerCoinsX2> ());
		}

		MagnetController.isMagnetActive = false;
		MagnetController.magmetTimer = 0;
		MagnetController.playerHaveMagnet = false;

		// Removes the shield, magnet and speed effect objects by the names they have when attached
		// to the player.
		foreach (Transform _chil in StaticParams.player.transform) {
			if (_chil.name == "MagicEffectShield(Clone)") {
				Destroy (_chil.gameObject);
			}
			else if (_chil.name == "MagnetOnPlayer") {
				Destroy (_chil.gameObject);
			}
			else if (_chil.name == "FxSpeedFront(Clone)") {
				Destroy (_chil.gameObject);
			}
		}

		foreach (GameObject go in list_BonusesOnScene) {
			Destroy (go);
		}
		list_BonusesOnScene.Clear ();


		StaticParams.player.GetComponent<PlayerMoveVer3> ().NullParams ();
		HealthController.instance.NullReturnHearts();
		StartPoint.instance.ReturnAll ();
		GameTimer.instance.ResetTimer (30f);
		// The game timer is reset to 30 seconds, then given a timer bonus of 5.
		GameTimer.instance.DropTimerBonus (5);
	}



	/// <summary>
	/// Every 7 seconds, flips the bend target's sign once the bend has reached it. Update moves the
	/// bend 0.4 per second, so going from 0 to 6 takes 15 seconds and from 6 to -6 takes 30, and
	/// MoveTowards stops exactly on the target, which lets the equality check succeed.
	/// </summary>
	IEnumerator CurvedChanger ()
	{
		while (true) {
			yield return new WaitForSeconds (7f);
			if (Mathf.Abs (curvedController._V_CW_Bend_Y) == Mathf.Abs (lerpToY)) {
				if (lerpToY == 6f)
					lerpToY = -6f;
				else
					lerpToY = 6f;
			}
		}
	}

	/// <summary>
	/// Every 0.3 seconds, visits the sections in shuffled order. A section whose z is less than the
	/// player's z plus twice its terrainSizeZ plays its animations; otherwise they stop. A section
	/// whose z plus twice terrainSizeZ is behind the player is recycled.
	/// </summary>
	IEnumerator TrackWorker ()
	{
		while (true) {
			yield return new WaitForSeconds (0.3f);
			randomMas = Enumerable.Range (0, list_ActiveSections.Count).OrderBy (n => random.Next ()).ToArray ();
			foreach (var _i in randomMas)	        
			{
				if (list_ActiveSections [_i].transform.position.z < StaticParams.player.transform.position.z + list_ActiveSections [_i].GetComponent<Track> ().terrainSizeZ * 2)
					list_ActiveSections [_i].GetComponent<Track> ().StartRoteteAnimations ();
				else
					list_ActiveSections [_i].GetComponent<Track> ().StopRotateAnimations ();

				// For example, with terrainSizeZ = 50, a section at z = 0 is recycled once the
				// player passes z = 100. It moves to lastZpos + 50, and lastZpos grows by 100.
				if (list_ActiveSections [_i].transform.position.z + list_ActiveSections [_i].GetComponent<Track> ().terrainSizeZ * 2 < StaticParams.player.transform.position.z) {
					list_ActiveSections [_i].transform.position = new Vector3 (list_ActiveSections [_i].transform.position.x, list_ActiveSections [_i].transform.position.y, lastZpos + list_ActiveSections [_i].GetComponent<Track> ().terrainSizeZ);
					lastZpos += list_ActiveSections [_i].GetComponent<Track> ().terrainSizeZ * 2;

					list_ActiveSections [_i].GetComponent<Track> ().ShowHiddenAgain ();
					// Only sections whose index is a multiple of 3 spawn a bonus when recycled.
					if (_i % 3 == 0) {
						list_ActiveSections [_i].GetComponent<Track> ().DropBonus ();
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// During a run, eases the Y bend and refreshes the score texts. Outside a run, Escape
		// quits from the player shop or goes back from the bonus shop.
		if (!StaticParams.isGameOver) {
			// Moves the bend toward lerpToY by at most 0.4 per second.
			curvedController._V_CW_Bend_Y = Mathf.MoveTowards (curvedController._V_CW_Bend_Y, lerpToY, Time.deltaTime * 0.4f);
			ScoreWorker ();
		} else {
			
			if (Input.GetKeyDown (KeyCode.Escape)) {
				
				if (currentGameMenu == GameMenu.shopPlayer) {
					Application.Quit ();
				} else if (currentGameMenu == GameMenu.shopBonus) {
					ButtonChangeShopState ();
				}


			}
		}
	}

	/// <summary>
	/// Drops the story-mode key, waits 3 seconds, then fades to the "map" scene.
	/// </summary>
	IEnumerator LevelStoryModeEnd ()
	{
		StaticParams.DropKey ();
		yield return new WaitForSeconds (3f);
		StartCoroutine (StaticParams.AutoFade ("map", true));
	}

	/// <summary>
	/// Refreshes the score and coin texts every frame during a run. Coins are read from the saved
	/// "money" value.
	/// </summary>
	void ScoreWorker ()
	{
		textScore_InGame.text = ((int)StaticParams.score).ToString ();   
		textCoins_InGame.text = PlayerPrefs.GetInt ("money").ToString ();
	}

	void OnApplicationQuit ()
	{
		// Ends the analytics session when the app quits. The inspector field must be assigned for
		// this to work.
		componentAnalitycs.StopSession ();
	}

	#region ForAndroidAds

	#region Rewarded Video callback handlers

	/// <summary>
	/// These four callbacks only log the ad's state; play resumes through onRewardedVideoFinished.
	/// </summary>
	public void onRewardedVideoLoaded ()
	{
		print ("Rewarded Video loaded");
	}

	public void onRewardedVideoFailedToLoad ()
	{
		print ("Rewarded Video failed");
	}

	public void onRewardedVideoShown ()
	{
		print ("Rewarded Video opened");
	}

	public void onRewardedVideoClosed ()
	{
		print ("Rewarded Video closed");
	}

	/// <summary>
	/// Appodeal calls this when the reward is earned; the player is revived after VideoClosed's 1
	/// second delay.
	/// </summary>
	public void onRewardedVideoFinished (int amount, string name)
	{

		StartCoroutine (VideoClosed ());

	}



	#endregion



	/// <summary>
	/// Static, so the counter and the shown flag last across scene loads for the whole app session.
	/// </summary>
	public static int timeToReportScore = 0;
	public static bool istimeToReportScoreShown = false;


	/// <summary>
	/// Reports the best score to the leaderboard at most once per session, and only after more than
	/// two new bests. It follows the same sign-in and report steps as the rating button.
	/// </summary>
	void CheckIsTimeToReportScore ()
	{
		if (timeToReportScore > 2 && !istimeToReportScoreShown) {
			istimeToReportScoreShown = true;
			// Activate the Google Play Games platform
			GooglePlayGames.PlayGamesPlatform.Activate ();

			// authenticate user:
			if (!Social.localUser.authenticated)
				Social.localUser.Authenticate ((bool success) => {
					if (Social.localUser.authenticated)
						Social.ReportScore (PlayerPrefs.GetInt ("BestScore"), "YOUR_LEADERBOARD_ID", delegate(bool success2) {
							if (success2) {
								((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
							}
						});
				});
			else
				Social.ReportScore (PlayerPrefs.GetInt ("BestScore"), "YOUR_LEADERBOARD_ID", delegate(bool success2) {
					if (success2) {
						((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
					}
				});
		}
	}

	#endregion

}
