/*
 * On wake, uses orthographic size 6 when the screen's width divided by height is at most 1.5, e.g.
 * 1024x768.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour
{
	void Awake()
	{
		float aspect = (float)Screen.width / (float)Screen.height;

		if (aspect <= 1.5f)
		{
			GetComponent<Camera>().orthographicSize = 6;
		}
	}
}
