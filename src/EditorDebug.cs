using UnityEngine;

/// <summary>
/// Logs only in the editor.
/// </summary>
public class EditorDebug
{
	public static void Log(object message)
	{
		if (Application.isEditor)
			Debug.Log(message);
	}
}
