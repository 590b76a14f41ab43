/*
 * Keeps each setting and profile value under its own PlayerPrefs key, with booleans saved as 1 or
 * 0. A boolean reads true only when the saved int is exactly 1. So music, vibration and
 * notifications read on until switched off, while guest login reads off until it is set.
 */
using UnityEngine;

/// <summary>
/// Each saved setting and profile value under its own PlayerPrefs key; the statuses default on.
/// </summary>
public class PlayerPrefsManager
{
	/// <summary>
	/// GetVersion returns this fixed constant; it is never read from or written to PlayerPrefs.
	/// </summary>
	const string VERSION = "1.0";

	public static string GetVersion() { return VERSION; }

	/// <summary>
	/// Any saved value other than 1, such as 0 or 2, reads as off.
	/// </summary>
	public static bool GetMusicStatus() { return PlayerPrefs.GetInt("Music", 1) == 1; }
	public static void SetMusicStatus(bool status) { PlayerPrefs.SetInt("Music", status ? 1 : 0); }
	public static bool GetVibrationStatus() { return PlayerPrefs.GetInt("Vibration", 1) == 1; }
	public static void SetVibrationStatus(bool status) { PlayerPrefs.SetInt("Vibration", status ? 1 : 0); }
	public static bool GetNotificationStatus() { return PlayerPrefs.GetInt("Notification", 1) == 1; }
	public static void SetNotificationStatus(bool status) { PlayerPrefs.SetInt("Notification", status ? 1 : 0); }

	public static void SetCoins(int coins) { PlayerPrefs.SetInt("Coins", coins); }
	public static void SetBestHand(string bestHand) { PlayerPrefs.SetString("BestHand", bestHand); }
	public static void SetBestWonAmount(int amount) { PlayerPrefs.SetInt("BestWonAmount", amount); }
	public static void SetHandPlayed(int count) { PlayerPrefs.SetInt("HandPlayed", count); }
	public static void SetHandWon(int count) { PlayerPrefs.SetInt("HandWon", count); }
	public static void SetExp(int exp) { PlayerPrefs.SetInt("Exp", exp); }
	public static void SetNickname(string nickname) { PlayerPrefs.SetString("Nickname", nickname); }

	/// <summary>
	/// An avatar index that was never saved reads as 0.
	/// </summary>
	public static int GetAvatarIndex() { return PlayerPrefs.GetInt("AvatarIndex", 0); }
	public static void SetAvatarIndex(int index) { PlayerPrefs.SetInt("AvatarIndex", index); }
	public static string GetGuestId() { return PlayerPrefs.GetString("GuestId", string.Empty); }
	public static void SetGuestId(string id) { PlayerPrefs.SetString("GuestId", id); }
	public static string GetGuestPassword() { return PlayerPrefs.GetString("GuestPassword", string.Empty); }
	public static void SetGuestPassword(string password) { PlayerPrefs.SetString("GuestPassword", password); }
	/// <summary>
	/// Saved as 1 for true and 0 for false; a flag that was never saved reads false.
	/// </summary>
	public static bool GetGuestLogin() { return PlayerPrefs.GetInt("GuestLogin", 0) == 1; }
	public static void SetGuestLogin(bool found) { PlayerPrefs.SetInt("GuestLogin", found ? 1 : 0); }
}
