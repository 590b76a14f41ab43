// Stand-in for the Player.IO client library: authentication, multiplayer rooms, connections,
// messages and BigDB, answered by the in-process stand-in server (Server.cs). Callbacks reach the
// game on the next frame, as Player.IO's reach Unity's main thread. Nothing opens a socket.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayerIOClient
{
	public delegate void Callback<T>(T value);
	public delegate void MessageReceivedEventHandler(object sender, Message e);
	public delegate void DisconnectEventHandler(object sender, string message);

	public enum ErrorCode { GeneralError, UnknownRoom, RoomIsFull, UnknownServerType, RoomAlreadyExists, InvalidPassword, InvalidAuth }

	public class PlayerIOError : Exception
	{
		public ErrorCode ErrorCode { get; private set; }
		public PlayerIOError(ErrorCode code, string message) : base(message) { ErrorCode = code; }
		public override string ToString() { return "PlayerIOError[" + ErrorCode + "]: " + Message; }
	}

	public static class RoomType
	{
		public const string Leaderboard = "Leaderboard";
	}

	public class ServerEndpoint
	{
		public string Address { get; private set; }
		public int Port { get; private set; }
		public ServerEndpoint(string address, int port) { Address = address; Port = port; }
	}

	public static class PlayerIO
	{
		public static bool UseSecureApiRequests;
		public static QuickConnect QuickConnect { get; } = new QuickConnect();

		public static void Authenticate(string gameId, string connectionId, Dictionary<string, string> authenticationArguments,
			string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			Answer(() => new Client(Server.Authenticate(connectionId, authenticationArguments)), successCallback, errorCallback);
		}

		internal static void Answer<T>(Func<T> work, Callback<T> success, Callback<PlayerIOError> error)
		{
			T result = default(T);
			PlayerIOError failure = null;
			try { result = work(); }
			catch (PlayerIOError e) { failure = e; }
			Engine.Post(() =>
			{
				if (failure == null) { if (success != null) success(result); }
				else if (error != null) error(failure);
			});
		}
	}

	public class QuickConnect
	{
		public void FacebookOAuthConnect(string gameId, string accessToken, string partnerId, string[] playerInsightSegments,
			Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() => new Client(Server.FacebookUser(accessToken)), successCallback, errorCallback);
		}
	}

	public class Client
	{
		public string ConnectUserId { get; private set; }
		public Multiplayer Multiplayer { get; private set; }
		public BigDB BigDB { get; private set; }

		internal Client(string connectUserId)
		{
			ConnectUserId = connectUserId;
			Multiplayer = new Multiplayer(this);
			BigDB = new BigDB(this);
		}

		/// <summary>
		/// Nothing to end: the stand-in keeps no session.
		/// </summary>
		public void Logout() { }
	}

	public class Multiplayer
	{
		readonly Client client;
		/// <summary>
		/// Stored only; the stand-in server runs in this process and nothing is dialled.
		/// </summary>
		public ServerEndpoint DevelopmentServer { get; set; }

		internal Multiplayer(Client client) { this.client = client; }

		public void CreateRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
			Callback<string> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() => Server.CreateRoom(roomId, roomType, visible, roomData).Id, successCallback, errorCallback);
		}

		public void JoinRoom(string roomId, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() => Server.Join(client, roomId, joinData), Joined(successCallback), errorCallback);
		}

		public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData,
			Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() =>
			{
				Room room = Server.FindRoom(roomId, roomType) ?? Server.CreateRoom(roomId, roomType, visible, roomData);
				return Server.Join(client, room.Id, joinData);
			}, Joined(successCallback), errorCallback);
		}

		/// <summary>
		/// The room greets a new connection only after the game has its join callback.
		/// </summary>
		static Callback<Connection> Joined(Callback<Connection> successCallback)
		{
			return conn =>
			{
				if (successCallback != null) successCallback(conn);
				conn.room.Joined(conn);
			};
		}

		public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset,
			Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() => Server.ListRooms(roomType, searchCriteria), successCallback, errorCallback);
		}
	}

	public class RoomInfo
	{
		public string Id { get; internal set; }
		public string RoomType { get; internal set; }
		public int OnlineUsers { get; internal set; }
		public Dictionary<string, string> RoomData { get; internal set; }
	}

	public class Connection
	{
		internal Room room;
		internal Client client;
		internal Dictionary<string, string> joinData;
		public bool Connected { get; private set; }
		public event MessageReceivedEventHandler OnMessage;
		public event DisconnectEventHandler OnDisconnect;

		internal Connection(Room room, Client client, Dictionary<string, string> joinData)
		{
			this.room = room;
			this.client = client;
			this.joinData = joinData ?? new Dictionary<string, string>();
			Connected = true;
		}

		public string ConnectUserId { get { return client.ConnectUserId; } }

		public void AddOnMessage(MessageReceivedEventHandler handler) { OnMessage += handler; }
		public void AddOnDisconnect(DisconnectEventHandler handler) { OnDisconnect += handler; }

		public void Send(string type, params object[] parameters) { Send(Message.Create(type, parameters)); }

		/// <summary>
		/// Reaches the room at once and in order.
		/// </summary>
		public void Send(Message message)
		{
			if (!Connected) return;
			Server.Print("server received from " + ConnectUserId + " in " + room.Id + ": " + message);
			room.Received(this, message);
		}

		public void Disconnect()
		{
			if (!Connected) return;
			Connected = false;
			room.Left(this);
			Engine.Post(() => { if (OnDisconnect != null) OnDisconnect(this, "Disconnected"); });
		}

		/// <summary>
		/// Delivers a message from the room on the next frame.
		/// </summary>
		internal void Deliver(Message message)
		{
			Engine.Post(() => { if (Connected && OnMessage != null) OnMessage(this, message); });
		}
	}

	public class Message
	{
		readonly List<object> values = new List<object>();
		public string Type { get; private set; }

		public static Message Create(string type, params object[] parameters)
		{
			Message m = new Message { Type = type };
			m.values.AddRange(parameters ?? new object[0]);
			return m;
		}

		public string GetString(int index) { return Get<string>(index, "string"); }
		public int GetInt(int index) { return Get<int>(index, "int"); }
		public bool GetBoolean(int index) { return Get<bool>(index, "bool"); }

		T Get<T>(int index, string typeName)
		{
			if (index >= values.Count) throw new PlayerIOError(ErrorCode.GeneralError, "Message " + Type + " has no value at index " + index);
			if (!(values[index] is T)) throw new PlayerIOError(ErrorCode.GeneralError, "Value at index " + index + " of message " + Type + " is not a " + typeName);
			return (T)values[index];
		}

		public override string ToString()
		{
			return "msg.Type = " + Type + ", " + values.Count + " entries" + string.Concat(values.Select((v, i) => "\n  msg[" + i + "] = " + v + " (" + (v == null ? "null" : v.GetType().Name) + ")"));
		}
	}
}
