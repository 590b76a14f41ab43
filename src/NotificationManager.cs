using UnityEngine;

/// <summary>
/// Schedules the next reminder to come back for the daily reward, when notifications are on.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public static NotificationManager _instance;

	const int REMINDER_ID = 1;
	const long REMINDER_DELAY_SECONDS = 24 * 60 * 60;

	void Awake()
	{
		_instance = this;
	}

	public void SetNextLocalNotification()
	{
		LocalNotification.CancelNotification(REMINDER_ID);
		if (PlayerPrefsManager.GetNotificationStatus())
		{
			LocalNotification.SendNotification(REMINDER_ID, REMINDER_DELAY_SECONDS, "Teen Patti", "Your daily reward is waiting.");
		}
	}
}
