// Stand-in for the OneSignal push service: Init keeps the handler, and Receive delivers a notification
// to it as the push server would.
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void NotificationReceived (string message, Dictionary<string, object> additionalData, bool isActive);

	static NotificationReceived handler;

	public static void Init (string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
	{
		handler = inNotificationDelegate;
	}

	public static void Receive (string message, Dictionary<string, object> additionalData)
	{
		if (handler != null)
			handler (message, additionalData, true);
	}
}
