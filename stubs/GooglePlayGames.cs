// Stand-in for Google Play Games sign-in and leaderboards: the local user signs in at once, each
// leaderboard keeps its best score, and ShowLeaderboardUI prints the leaderboard. No server is reached.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static PlayGamesPlatform instance;
		Dictionary<string, long> bests = new Dictionary<string, long> ();

		public bool authenticated { get; private set; }

		public ILocalUser localUser { get { return this; } }

		public static PlayGamesPlatform Activate ()
		{
			if (instance == null)
				instance = new PlayGamesPlatform ();
			Social.Active = instance;
			return instance;
		}

		public void Authenticate (Action<bool> callback)
		{
			authenticated = true;
			callback (true);
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			long _best;
			bests.TryGetValue (board, out _best);
			bests [board] = Math.Max (_best, score);
			callback (true);
		}

		public void ShowLeaderboardUI (string board)
		{
			Console.WriteLine ("leaderboard " + board + ": best " + bests [board]);
		}
	}
}
