// Stand-ins for the device plug-ins: the share sheet and the local notification service. Both
// print what they are given.
using UnityEngine;

public static class Share
{
	public static void CallShare(string subject, string title, string text)
	{
		Engine.Output("Share: " + subject + " | " + title + " | " + text);
	}
}

public static class LocalNotification
{
	public static void CancelNotification(int id)
	{
		Engine.Output("Notification " + id + " cancelled");
	}

	public static void SendNotification(int id, long delaySeconds, string title, string message)
	{
		Engine.Output("Notification " + id + " in " + delaySeconds + " s: " + title + " | " + message);
	}
}
