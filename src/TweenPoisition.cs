/*
 * Moves the object in a straight line between two points over a set time, then runs the optional
 * callback. Because StartTween calls StopAllCoroutines, a new tween replaces a running one. The
 * final assignment lands exactly on the end point, even when seconds is zero or less and the loop
 * never runs.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates the position between two points, then calls back.
/// </summary>
public class TweenPoisition : MonoBehaviour
{
	public void StartTween(Vector3 from, Vector3 to, float seconds, Action onDone = null)
	{
		StopAllCoroutines();
		StartCoroutine(Tween(from, to, seconds, onDone));
	}

	IEnumerator Tween(Vector3 from, Vector3 to, float seconds, Action onDone)
	{
		float start = Time.time;
		while (Time.time - start < seconds)
		{
			transform.position = Vector3.Lerp(from, to, (Time.time - start) / seconds);
			yield return null;
		}
		transform.position = to;
		if (onDone != null)
			onDone();
	}
}
