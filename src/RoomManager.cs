using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;

/// <summary>
/// Wraps the Player.IO multiplayer calls the screens make.
/// </summary>
public class RoomManager
{
	/// <summary>
	/// Lists the rooms of a type once; the answer is handed on only while the owner still exists.
	/// </summary>
	public static void PollRoomList(MonoBehaviour owner, Client client, string roomType, Dictionary<string, string> searchCriteria,
		Callback<RoomInfo[]> onListed, Callback<PlayerIOError> onFailed)
	{
		client.Multiplayer.ListRooms(roomType, searchCriteria, 0, 0,
			rooms => { if (owner != null) onListed(rooms); },
			error => { if (owner != null) onFailed(error); });
	}

	public static void CreateRoom(Client client, string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
		Callback<string> onCreated, Callback<PlayerIOError> onFailed)
	{
		client.Multiplayer.CreateRoom(roomId, roomType, visible, roomData, onCreated, onFailed);
	}

	public static void JoinRoom(Client client, string roomId, Dictionary<string, string> joinData,
		Callback<Connection> onJoined, Callback<PlayerIOError> onFailed)
	{
		client.Multiplayer.JoinRoom(roomId, joinData, onJoined, onFailed);
	}

	public static void CreateJoinRoom(Client client, string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
		Dictionary<string, string> joinData, Callback<Connection> onJoined, Callback<PlayerIOError> onFailed)
	{
		client.Multiplayer.CreateJoinRoom(roomId, roomType, visible, roomData, joinData, onJoined, onFailed);
	}
}
