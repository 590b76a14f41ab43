/*
 * Moves this object's local position to one of six inspector-set vectors, chosen by the screen's
 * width-to-height ratio. The ratio is sorted into the static curAspectRatio, which every instance
 * shares and AspectAdjustScale reads, and Awake applies the matching vector. In the editor a
 * coroutine sorts the ratio again and reapplies the vector every second, so resizing the game view
 * takes effect.
 */
using System.Collections;
using UnityEngine;

public enum ScreenAspect { None, ASPECT_5_4, ASPECT_4_3, ASPECT_3_2, ASPECT_16_10, ASPECT_5_3, ASPECT_16_9 };

public class AspectAdjustPosition : MonoBehaviour {

	/// <summary>
	/// Stays None until the first Awake sorts the screen; later instances reuse the stored value
	/// instead of recomputing it.
	/// </summary>
	public static ScreenAspect curAspectRatio = ScreenAspect.None;

	public Vector3 pos5_4;
	public Vector3 pos4_3;
	public Vector3 pos3_2;
	public Vector3 pos16_10;
	public Vector3 pos5_3;
	public Vector3 pos16_9;

	/// <summary>
	/// Tests the ratios in order and falls back to 16:9 for anything unmatched. For example,
	/// 1024x768 gives 1.3333 and picks 4:3, while 1920x1080 (1.7778) or even 2.0 lands on 16:9.
	/// </summary>
	static void CalculateAspect() {
		if (IsApproxEqual((float)Screen.width / (float)Screen.height, 1.25f)) {
			curAspectRatio = ScreenAspect.ASPECT_5_4;
		}
		else if (IsApproxEqual((float)Screen.width / (float)Screen.height, 1.33333333f)) {
			curAspectRatio = ScreenAspect.ASPECT_4_3;
		}
		else if (IsApproxEqual((float)Screen.width / (float)Screen.height, 1.5f)) {
			curAspectRatio = ScreenAspect.ASPECT_3_2;
		}
		else if (IsApproxEqual((float)Screen.width / (float)Screen.height, 1.6f)) {
			curAspectRatio = ScreenAspect.ASPECT_16_10;
		}
		else if (IsApproxEqual((float)Screen.width / (float)Screen.height, 1.666666666f)) {
			curAspectRatio = ScreenAspect.ASPECT_5_3;
		}
		else {
			curAspectRatio = ScreenAspect.ASPECT_16_9;
		}
	}


	/// <summary>
	/// Compares the squared difference against 0.00001, so values within about 0.0032 of each other
	/// count as equal.
	/// </summary>
	static bool IsApproxEqual(float a, float b) {
		float epsilon = a - b;

		if (epsilon*epsilon <= 0.00001f) {
			return true;
		}
		return false;
	}

	// Use this for initialization
	void Awake () {
		if (curAspectRatio == ScreenAspect.None) {
			CalculateAspect();
		}
		ChangePosition();

		if (Application.isEditor) {
			StartCoroutine(HandleAspectChange());
		}
	}

	IEnumerator HandleAspectChange() {
		while(true) {
			yield return new WaitForSeconds(1);
			CalculateAspect();
			ChangePosition();
		}
	}

	void ChangePosition() {
		switch(curAspectRatio) {
		    case ScreenAspect.ASPECT_5_4 :
			    transform.localPosition = pos5_4;
			    break;
		    case ScreenAspect.ASPECT_4_3 :
			    transform.localPosition = pos4_3;
			    break;
		    case ScreenAspect.ASPECT_3_2 :
			    transform.localPosition = pos3_2;
			    break;
		    case ScreenAspect.ASPECT_16_10 :
			    transform.localPosition = pos16_10;
			    break;
		    case ScreenAspect.ASPECT_5_3 :
			    transform.localPosition = pos5_3;
			    break;
		    case ScreenAspect.ASPECT_16_9 :
			    transform.localPosition = pos16_9;
			    break;
		}
	}
}
