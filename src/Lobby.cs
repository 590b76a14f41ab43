/*
 * Refreshes the player's stats from the server. UpdatePlayerData, reached through SendMessage,
 * joins "LobbyRoom" with the unique id and sends "UpdateDetails". It then copies the "UpdatedData"
 * reply into PlayerProfile and asks sibling components to redraw. The static connection is closed
 * after the first message of any type.
 */
using PlayerIOClient;
using System.Collections.Generic;
using UnityEngine;

public class Lobby : MonoBehaviour
{
	public static bool dataUpdated = false;
	public static Connection connection = null;

	private void Start()
	{
		SendMessage("SetPlayerDetails");
	}

	private void OnDestroy()
	{
		if (connection != null && connection.Connected)
		{
			connection.OnMessage -= OnMessageHandler;
			connection.Disconnect();
		}
	}

	private void UpdatePlayerData()
	{
		Dictionary<string, string> connectionData = new Dictionary<string, string> { { "uniqueId", PlayerProfile.UniqueId } };
		dataUpdated = false;

		RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "LobbyRoom", false, null, connectionData, OnLobbyJoined, OnLobbyJoinFailed);
	}

	private void OnLobbyJoined(Connection conn)
	{
		connection = conn;
		connection.Send("UpdateDetails");
		connection.OnMessage += OnMessageHandler;
	}

	private void OnLobbyJoinFailed(PlayerIOError playerIOError)
	{
		Debug.Log("Join Lobby failed: " + playerIOError.Message);
	}

	private void OnMessageHandler(object sender, Message msg)
	{
		// The handler can outlive this object after a scene change, so it stops once the object is
		// destroyed.
		if (this == null) return;
		Debug.Log(msg);
		switch (msg.Type)
		{
			case "UpdatedData":
				dataUpdated = true;
				// The change is old minus new, e.g. 500 before and 800 received gives -300.
				PlayerProfile.coinsChange = PlayerProfile.Coins - msg.GetInt(0);
				PlayerProfile.Coins = msg.GetInt(0);
				PlayerProfile.HandPlayed = msg.GetInt(1);
				PlayerProfile.HandWon = msg.GetInt(2);
				PlayerProfile.BestWonAmount = msg.GetInt(3);
				PlayerProfile.BestHand = msg.GetString(4);
				PlayerProfile.Exp = msg.GetInt(5);
				PlayerProfile.reward = msg.GetString(6);
				PlayerProfile.RewardRecieved = msg.GetBoolean(7);
				if (PlayerProfile.RewardRecieved == false && LevelManager.PreviousLevelName == "Authentication")
				{
					DailyReward._instance.ToggelRewardWindow();
				}
				SendMessage("DisplayTimer");
				SendMessage("SetPlayerDetails");
				break;
		}

		// Runs for any message type, so the room is used for a single reply.
		connection.Disconnect();
	}
}
