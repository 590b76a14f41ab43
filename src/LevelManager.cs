using UnityEngine;

/// <summary>
/// Loads scenes and remembers the one left and the one loaded.
/// </summary>
public class LevelManager
{
	public static string CurrentLevelName { get; private set; }
	public static string PreviousLevelName { get; private set; }

	public static void LoadLevel(string levelName)
	{
		PreviousLevelName = CurrentLevelName;
		CurrentLevelName = levelName;
		Application.LoadLevel(levelName);
	}
}
