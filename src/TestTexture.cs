/*
 * Logs the time 330 minutes ahead of UTC, the time one hour after that, and their difference of
 * -3600 seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TestTexture : MonoBehaviour {

	[SerializeField] KeyCode keycode;

	void Start() {

		DateTime sTime = DateTime.UtcNow.AddMinutes(330);
		DateTime eTime = DateTime.UtcNow.AddMinutes(330).AddHours(1);

		Debug.Log(sTime);
		Debug.Log(eTime);

		Debug.Log((sTime - eTime).TotalSeconds);
	}

	void Update() {
	}
}
