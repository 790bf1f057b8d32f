/*
 * Drives the game headlessly through scripted input and checks what it prints. `Play` resets the
 * persisted prefs and the static game state, then hands a `Script` reader to `Runner.Run`, and
 * keeps everything it writes in `output`. Each step is either a typed line or an `Action` that
 * runs before the next line is read, so a test can read or change state in the middle of a run.
 * `Screens` keeps only the output lines that start with "screen:", and the tests index them in the
 * order they were written. The tests share these statics, which is why parallel test runs are
 * turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Replaced on every `Play`, so after a test calls `Play` twice its assertions see only the
	/// second run's text.
	/// </summary>
	static StringWriter output;
	/// <summary>
	/// Shared prefix that leads to the game-over panel; the fifth screen line (index 4) it produces
	/// is the panel that the tests inspect.
	/// </summary>
	static readonly string[] toGameOverPanel = { "2", "ButtonPlay_players", "31", "ButtonWatchVideo", "33" };

	/// <summary>
	/// Plays the example with typed lines; an Action among them runs before the next line is read.
	/// Statics are reset as a fresh start of the game would find them.
	/// </summary>
	static string[] Play (bool storyMode, params object[] steps)
	{
		// Clears BestScore, money, keys and task so that a test's counts start from nothing and
		// don't carry over from an earlier test.
		PlayerPrefs.DeleteAll ();
		StaticParams.isGameOver = true;
		StaticParams.inputMode = StaticParams.MobileInputMode.Accelerometer;
		// Set before the script starts, so an `Action` placed first in the steps can still
		// override it, as the leaderboard test does.
		Controller.timeToReportScore = 0;
		Controller.istimeToReportScoreShown = false;
		AudioListener.pause = false;
		Input.acceleration = Vector3.zero;
		Input.mouseHeld = false;
		output = new StringWriter ();
		// Reads lines until `ReadLine` returns null; the game's text goes to `output`.
		Runner.Run (new Script (steps), output, storyMode);
		return Screens ();
	}

	static string[] Screens ()
	{
		// Splitting on '\n' alone leaves any trailing '\r' on a line, which is why one assertion
		// trims the end before checking it.
		return output.ToString ().Split ('\n').Where (l => l.StartsWith ("screen:")).ToArray ();
	}

	static object[] Steps (params object[] steps)
	{
		// Flattens any `string[]` argument into its items and keeps every other step as one entry;
		// for example, `Steps(toGameOverPanel, "ButtonRestart")` gives six steps.
		return steps.SelectMany (s => s as string[] ?? new [] { s }).ToArray ();
	}

	class Script : TextReader
	{
		Queue<object> steps;

		public Script (object[] steps)
		{
			this.steps = new Queue<object> (steps);
		}

		/// <summary>
		/// Runs every queued `Action` first, so each one sees the state left by the line before it;
		/// an `Action` at the very end still runs on the final read that returns null.
		/// </summary>
		public override string ReadLine ()
		{
			while (steps.Count > 0 && steps.Peek () is Action)
				((Action)steps.Dequeue ()) ();
			return steps.Count > 0 ? (string)steps.Dequeue () : null;
		}
	}

	[Fact]
	public void LoadingFillsTheBarLoadsTheWorldAndOpensThePlayerShop ()
	{
		// Half a second in, the first screen is still loading at 15%; after two more seconds the
		// loading text is gone and the player shop shows.
		string[] _screens = Play (false, "0.5", "2");
		Assert.Contains ("TextLoading=\"Loading... 15%\"", _screens [0]);
		Assert.Contains ("ButtonPlay_players", _screens [1]);
		Assert.Contains ("ButtonChangeShop", _screens [1]);
		Assert.DoesNotContain ("TextLoading", _screens [1]);
		Assert.Equal ("Loading... 100%", ((Text)Helpers.Find ("TextLoading", typeof(Text))).text);
		Assert.Equal (1f, ((RectTransform)Helpers.Find ("ProgressBarProcess", typeof(RectTransform))).localScale.x, 3);
		Assert.Equal (3, Helpers.Find ("AnimalsHolder").GetComponentsInChildren<OtherAnimal> ().Count (a => a.gameObject.activeSelf));
		Assert.Equal (5, Helpers.Find ("Bonuses").GetComponentsInChildren<Animator> ().Length);
		Assert.Equal (3, Controller.list_ActiveSections.Count);
		Assert.Equal (6, Controller.instance.GetComponent<StaticParams> ().list_Bonuses.Count);
	}

	[Fact]
	public void ShopSwitchMovesBetweenShopsAndRetargetsTheCamera ()
	{
		float _cameraX = 0f;
		// The camera position is captured after "1" and before the back button, while the bonus
		// shop is still in view.
		string[] _screens = Play (false, "2", "ButtonChangeShop", "1", (Action)(() => _cameraX = GameObject.Find ("Main Camera").transform.position.x),
			"ButtonShopBonusesBack", "ButtonChangeShop", "Escape");
		Assert.Contains ("ButtonShopBonusesBack", _screens [1]);
		Assert.DoesNotContain ("ButtonPlay_players", _screens [1]);
		Assert.True (_cameraX > 15f);
		Assert.Contains ("ButtonPlay_players", _screens [3]);
		Assert.Contains ("ButtonShopBonusesBack", _screens [4]);
		Assert.Contains ("ButtonPlay_players", _screens [5]);
		Assert.DoesNotContain ("ButtonShopBonusesBack", _screens [5]);
	}

	[Fact]
	public void PaintTogglesTheColorChangerAgainstThePlayButton ()
	{
		bool _panelShown = false;
		string[] _screens = Play (false, "2", "ButtonPaint", (Action)(() => _panelShown = Helpers.Find ("PanelColorChanger").activeSelf), "ButtonPaint");
		Assert.True (_panelShown);
		Assert.DoesNotContain ("ButtonPlay_players", _screens [1]);
		Assert.Contains ("ButtonPlay_players", _screens [2]);
		Assert.False (Helpers.Find ("PanelColorChanger").activeSelf);
	}

	[Fact]
	public void RunMovesThePlayerRaisesTheScoreRecyclesSectionsAndBendsTheWorld ()
	{
		string[] _screens = Play (false, "2", "ButtonPlay_players", "5");
		Assert.Contains ("TextScore_InGame=\"49\"", _screens [2]);
		Assert.Contains ("player0 at (0.0, 0.0, 50.0) Run", _screens [2]);
		Assert.All (Controller.list_ActiveSections, s => Assert.True (s.transform.position.z > 0f));
		Assert.NotEmpty (Controller.instance.list_BonusesOnScene);
		Assert.True (GameObject.Find ("Main Camera").GetComponent<CurvedWorld_Controller> ()._V_CW_Bend_Y > 1.9f);
	}

	[Fact]
	public void ControlsSwapBetweenTiltAndTouchAndSteerWithTheChosenOne ()
	{
		string[] _screens = Play (false, "2", "ButtonPlay_players", "tilt 0.1", "1", "ButtonChangeControl_InGame", "touch 100", "1", "touch", "ButtonChangeControl_InGame");
		Assert.Contains ("ImageControlTilt", _screens [2]);
		Assert.Contains ("player0 at (0.8,", _screens [3]);
		Assert.Contains ("ImageControlTouch", _screens [4]);
		Assert.DoesNotContain ("ImageControlTilt", _screens [4]);
		Assert.Contains ("player0 at (-3.0,", _screens [6]);
		Assert.Contains ("ImageControlTilt", _screens [8]);
	}

	[Fact]
	public void SoundsButtonSwitchesAllSoundOffAndOn ()
	{
		string[] _screens = Play (false, "2", "ButtonSounds", "ButtonSounds");
		Assert.Contains ("sound-off", _screens [1]);
		Assert.DoesNotContain ("sound-off", _screens [2]);
	}

	[Fact]
	public void GameOverWithoutVideoShowsScoreSavesBestAndChecksTasks ()
	{
		string[] _screens = Play (false, toGameOverPanel);
		int _best = PlayerPrefs.GetInt ("BestScore");
		Assert.True (_best > 550);
		// The "\\n" is a backslash followed by n, so the screen line carries the newline in
		// escaped form.
		Assert.Contains ("TextScoreGameOver=\"Score: " + _best + "\\nBest: " + _best + "\"", _screens [4]);
		Assert.EndsWith ("fallBack", _screens [4].TrimEnd ());
		Assert.Contains ("interstitial shown", output.ToString ());
		Assert.True (PlayerPrefs.GetInt ("task") > 0);
	}

	[Fact]
	public void GameOverWithVideoOffersItAndAfterFourSecondsFinalisesTheRun ()
	{
		string[] _screens = Play (false, "2", "ButtonPlay_players", "31", "4");
		Assert.Contains ("TextGameOverClock=\"Save your score: ", _screens [2]);
		Assert.Contains ("ButtonWatchVideo", _screens [2]);
		Assert.Contains ("ButtonPlay_players", _screens [3]);
		Assert.DoesNotContain ("ButtonWatchVideo", _screens [3]);
		Assert.True (PlayerPrefs.GetInt ("BestScore") > 250);
	}

	[Fact]
	public void WatchingTheVideoRevivesThePlayerWithAFreshTimer ()
	{
		string[] _screens = Play (false, "2", "ButtonPlay_players", "31", "ButtonWatchVideo", "1.5", "1.5", "1");
		Assert.Contains ("(0.0, 0.0, 300.0) standUpFromBack", _screens [4]);
		Assert.Contains ("(0.0, 0.0, 310.0) Run", _screens [5]);
		Assert.Contains ("(0.0, 0.0, 320.0) Run", _screens [6]);
		Assert.True (GameTimer.instance.timeLeft > 27f);
	}

	[Fact]
	public void RestartAndMenuReturnToTheShopAndRestartInStoryModeRunsAgain ()
	{
		string[] _screens = Play (false, Steps (toGameOverPanel, "ButtonRestart", "ButtonPlay_players", "31", "ButtonMenu",
			"ButtonPlay_players", "31", (Action)(() => Controller.isStoryMode = true), "ButtonRestart", "1"));
		Assert.Contains ("ButtonRestart", _screens [4]);
		Assert.Contains ("ButtonPlay_players", _screens [5]);
		Assert.Contains ("ButtonRestart", _screens [7]);
		Assert.Contains ("ButtonPlay_players", _screens [8]);
		Assert.Contains ("ButtonRestart", _screens [10]);
		Assert.DoesNotContain ("ButtonRestart", _screens [12]);
		Assert.Contains ("TextScore_InGame=\"8\"", _screens [12]);
	}

	[Fact]
	public void LeavingLoadsMainMenuOrMapAndMovesTheSectionsOutOfView ()
	{
		// Two separate runs in one test; the first checks the main-menu path, and the second
		// replaces `output` before it checks the map path.
		Play (false, "2", "ButtonBackToMenu", "1", "1");
		Assert.Contains ("scene: mainmenu", output.ToString ());
		Assert.False (Controller.isStoryMode);
		Assert.All (Controller.list_ActiveSections, s => Assert.Equal (-3000f, s.transform.position.z));
		string[] _screens = Play (false, "2", "ButtonPlay_players", "2", "ButtonStorymodeBack", "1", "1");
		Assert.Equal (5, _screens.Length);
		Assert.Contains ("scene: map", output.ToString ());
		Assert.True (Controller.isStoryMode);
	}

	[Fact]
	public void StoryRunStartsAtOnceAndAtTheEndEarnsAKeyAndLoadsTheMap ()
	{
		int _keys = 0;
		// The key count is read at the moment after the "31" step, before the remaining steps run.
		string[] _screens = Play (true, "2", "31", (Action)(() => _keys = PlayerPrefs.GetInt ("keys")), "2", "2", "1");
		Assert.Contains ("Run", _screens [0]);
		Assert.Contains ("TextScore_InGame", _screens [0]);
		Assert.Equal (1, _keys);
		Assert.Equal (4, _screens.Length);
		Assert.Contains ("scene: map", output.ToString ());
	}

	[Fact]
	public void RatingReportsTheBestScoreAndOpensTheLeaderboard ()
	{
		// BestScore is overwritten while the game-over panel is open, so the leaderboard line
		// shows whatever prefs hold at the moment of the click, here 987654.
		Play (false, Steps (toGameOverPanel, (Action)(() => PlayerPrefs.SetInt ("BestScore", 987654)), "ButtonRating"));
		Assert.Contains ("leaderboard YOUR_LEADERBOARD_ID: best 987654", output.ToString ());
	}

	[Fact]
	public void EscapeInThePlayerShopQuitsAndStopsTheAnalyticsSession ()
	{
		string[] _screens = Play (false, "2", "Escape", "1");
		Assert.Equal (2, _screens.Length);
		Assert.False (Application.isPlaying);
		Assert.Contains ("analytics session stopped", output.ToString ());
	}

	[Fact]
	public void PushWithMoneyAddsThatManyCoins ()
	{
		string[] _screens = Play (false, "2", "push money=50 title=Gift", "ButtonPlay_players", "1");
		Assert.Contains ("TextCoins_InGame=\"50\"", _screens [3]);
	}

	[Fact]
	public void PushAddsOnlyTheMoneyValueAndIgnoresNotificationsWithoutIt ()
	{
		Play (false, "2", "push title=Gift", "push money=20 level=3");
		// The first push has no money field and adds nothing; the second adds 20 and its extra
		// field has no effect.
		Assert.Equal (20, PlayerPrefs.GetInt ("money"));
	}

	[Fact]
	public void GenerateRandomMasGivesEveryIndexOnce ()
	{
		// Sorting the result and comparing it with 0..49 checks that it is a permutation: no index
		// is missing or repeated.
		Assert.Equal (Enumerable.Range (0, 50), StaticParams.GenerateRandomMas (50).OrderBy (i => i));
	}

	[Fact]
	public void LeaderboardOpensByItselfOnlyAfterMoreThanTwoNewBestsAndOnlyOnce ()
	{
		int[] _shown = new int[3];
		Action _count = null;
		int _run = 0;
		// Stores how many leaderboard lines have been printed so far into the next slot of
		// `_shown`.
		_count = () => _shown [_run++] = output.ToString ().Split ('\n').Count (l => l.StartsWith ("leaderboard"));
		// Resets the best score between runs so that each run sets a new best.
		Action _lowerBest = () => PlayerPrefs.SetInt ("BestScore", 0);
		// The leading `Action` sets `timeToReportScore` to 1 after `Play`'s reset, before the
		// first line is read. The three counts should then read 0, 1, 1: no leaderboard after the
		// first run, one after the second, and no second opening after the third.
		Play (false, (Action)(() => Controller.timeToReportScore = 1), "2", "ButtonPlay_players", "35", _count,
			_lowerBest, "ButtonPlay_players", "35", _count, _lowerBest, "ButtonPlay_players", "35", _count);
		Assert.Equal (new [] { 0, 1, 1 }, _shown);
	}

	[Fact]
	public void EscapeDoesNothingDuringARun ()
	{
		string[] _screens = Play (false, "2", "ButtonPlay_players", "Escape", "1");
		// Escape adds no screen line of its own here, and the run goes on.
		Assert.Equal (4, _screens.Length);
		Assert.Contains ("Run", _screens [3]);
	}
}
