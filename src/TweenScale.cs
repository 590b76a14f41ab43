using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates the local scale between two values, then calls back.
/// </summary>
public class TweenScale : MonoBehaviour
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
			transform.localScale = Vector3.Lerp(from, to, (Time.time - start) / seconds);
			yield return null;
		}
		transform.localScale = to;
		if (onDone != null)
			onDone();
	}
}
