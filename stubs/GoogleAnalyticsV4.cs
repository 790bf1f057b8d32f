// Stand-in for the Google Analytics component: StopSession ends the session and prints that it did.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StopSession ()
	{
		print ("analytics session stopped");
	}
}
