// Stand-in for the Appodeal ad SDK: initialize loads one rewarded video, show plays a loaded one to its
// end and uses it up until the next initialize. No ad network is reached.
namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded ();

		void onRewardedVideoFailedToLoad ();

		void onRewardedVideoShown ();

		void onRewardedVideoFinished (int amount, string name);

		void onRewardedVideoClosed ();
	}
}

namespace AppodealAds.Unity.Api
{
	using AppodealAds.Unity.Common;

	public static class Appodeal
	{
		public const int REWARDED_VIDEO = 128;
		static IRewardedVideoAdListener listener;
		static bool loaded;

		public static void initialize (string appKey, int adTypes)
		{
			loaded = (adTypes & REWARDED_VIDEO) != 0;
			if (loaded && listener != null)
				listener.onRewardedVideoLoaded ();
		}

		public static void setRewardedVideoCallbacks (IRewardedVideoAdListener rewardedVideoListener)
		{
			listener = rewardedVideoListener;
		}

		public static bool isLoaded (int adTypes)
		{
			return loaded && (adTypes & REWARDED_VIDEO) != 0;
		}

		public static void show (int adTypes)
		{
			if (!isLoaded (adTypes))
				return;
			loaded = false;
			listener.onRewardedVideoShown ();
			listener.onRewardedVideoFinished (1, "reward");
			listener.onRewardedVideoClosed ();
		}
	}
}
