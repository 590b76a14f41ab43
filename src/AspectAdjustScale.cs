/*
 * Sets this object's local scale to one of six inspector vectors chosen by
 * AspectAdjustPosition.curAspectRatio, on Awake and, in the editor, again every second. It never
 * sorts the screen itself, so it relies on an AspectAdjustPosition having set the shared value;
 * while that value is still None no case matches and the scale is left as it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AspectAdjustScale : MonoBehaviour {

	public Vector3 scale5_4 = new Vector3(1, 1, 1);
	public Vector3 scale4_3 = new Vector3(1, 1, 1);
	public Vector3 scale3_2 = new Vector3(1, 1, 1);
	public Vector3 scale16_10 = new Vector3(1, 1, 1);
	public Vector3 scale5_3 = new Vector3(1, 1, 1);
	public Vector3 scale16_9 = new Vector3(1, 1, 1);

	// Use this for initialization
	void Awake () {
		ChangeScale();

		if (Application.isEditor) {
			StartCoroutine(HandleAspectChange());
		}
	}

	IEnumerator HandleAspectChange() {
		while(true) {
			yield return new WaitForSeconds(1);
			ChangeScale();
		}
	}

	void ChangeScale() {
		switch(AspectAdjustPosition.curAspectRatio) {
			case ScreenAspect.ASPECT_5_4 :
				transform.localScale = scale5_4;
				break;
			case ScreenAspect.ASPECT_4_3 :
				transform.localScale = scale4_3;
				break;
			case ScreenAspect.ASPECT_3_2 :
				transform.localScale = scale3_2;
				break;
			case ScreenAspect.ASPECT_16_10 :
				transform.localScale = scale16_10;
				break;
			case ScreenAspect.ASPECT_5_3 :
				transform.localScale = scale5_3;
				break;
			case ScreenAspect.ASPECT_16_9 :
				transform.localScale = scale16_9;
				break;
		}
	}
}
