/*
 * At startup, spawns the core events, store events and store interface prefabs at the origin under
 * fixed names. It then applies the saved music setting to the global volume, schedules the next
 * local notification and loads the Authentication level after two seconds.
 */
using UnityEngine;
using System.Collections;

public class InitializeComponent : MonoBehaviour
{
	public GameObject coreEvents;
	public GameObject storeEvents;
	public GameObject storeInterface;

	void Start ()
	{
		var cv = Instantiate(coreEvents, Vector3.zero, Quaternion.identity) as GameObject;
		cv.name = "CoreEvents";

		var stEvents = Instantiate(storeEvents, Vector3.zero, Quaternion.identity) as GameObject;
		stEvents.name = "StoreEvents";

		var stInterface = Instantiate(storeInterface, Vector3.zero, Quaternion.identity) as GameObject;
		stInterface.name = "TeenPattiStoreInterface";

		AudioListener.volume = PlayerPrefsManager.GetMusicStatus() ? 1f:0f;

        NotificationManager._instance.SetNextLocalNotification();

		StartCoroutine(DelayLevelLoad());
	}

	IEnumerator DelayLevelLoad ()
	{
		yield return new WaitForSeconds(2);
		LevelManager.LoadLevel("Authentication");
	}
}
