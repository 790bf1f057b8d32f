/// <summary>
/// Passes interstitial display straight to AdmobVNTIS_Interstitial's immediate show call.
/// </summary>
public static class ManagerGoogle
{
	public static void ShowInterstital ()
	{
		AdmobVNTIS_Interstitial._showInterstitialImmediately ();
	}
}
