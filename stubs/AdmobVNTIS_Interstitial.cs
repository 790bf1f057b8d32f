// Stand-in for the AdMob interstitial plug-in: showing an interstitial prints it. No ad network is reached.
using UnityEngine;

public class AdmobVNTIS_Interstitial : MonoBehaviour
{
	public static void _showInterstitialImmediately ()
	{
		print ("interstitial shown");
	}
}
