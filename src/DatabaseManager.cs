using System;
using PlayerIOClient;

/// <summary>
/// Reads player profiles and the leaderboard from BigDB; a failed read hands back null.
/// </summary>
public class DatabaseManager
{
	/// <summary>
	/// Guests are named by their unique id "guest…" and stored under "simple" + that id.
	/// </summary>
	public static void GetUserDetails(Client client, string id, Action<DatabaseObject> callback)
	{
		string key = id.StartsWith("guest") ? "simple" + id : id;
		client.BigDB.Load(Constants.PLAYER_TABLE_NAME, key, result => callback(result), error => callback(null));
	}

	/// <summary>
	/// The local player's win amount, 0 when the player has no leaderboard row.
	/// </summary>
	public static void RetrieveLocalPlayerWinAmount(Client client, Action<long> callback)
	{
		client.BigDB.Load(Constants.LEADERBOARD_TABLE_NAME, client.ConnectUserId,
			result => callback(result == null ? 0 : result.GetLong("winamount")), null);
	}

	public static void RetrieveLeaderboard(Client client, int count, Action<DatabaseObject[]> callback)
	{
		client.BigDB.LoadRange(Constants.LEADERBOARD_TABLE_NAME, "ByWinAmount", null, null, null, count,
			result => callback(result), error => callback(null));
	}
}
