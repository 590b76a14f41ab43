using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen image in (to opaque) or out (to clear) over the given time, then calls back.
/// </summary>
public class FadeEffect : MonoBehaviour
{
	public Image image;

	public void FadeIn(Action callback, Action onFadeStart = null, float seconds = 1f)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(0f, 1f, seconds, onFadeStart, callback));
	}

	public void FadeOut(Action callback = null, float seconds = 1f)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(1f, 0f, seconds, null, callback));
	}

	IEnumerator Fade(float from, float to, float seconds, Action onFadeStart, Action callback)
	{
		image.enabled = true;
		if (onFadeStart != null)
			onFadeStart();
		float start = Time.time;
		while (Time.time - start < seconds)
		{
			SetAlpha(Mathf.Lerp(from, to, (Time.time - start) / seconds));
			yield return null;
		}
		SetAlpha(to);
		// A clear image no longer covers the screen.
		image.enabled = to > 0f;
		if (callback != null)
			callback();
	}

	void SetAlpha(float alpha)
	{
		Color c = image.color;
		c.a = alpha;
		image.color = c;
	}
}
