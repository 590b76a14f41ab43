// Stand-in for the game's Player.IO server, run in this process: users, an in-memory BigDB seeded
// from a JSON file, and the room types the game joins. Each answer is computed from the stored
// data and the request. The table rooms only relay joins, seats and chat; the rest of a round is
// the real game server's and is sent by the host's `server` command.
// Settings (environment): PLAYERIO_STANDIN_SEED names another seed file; PLAYERIO_STANDIN_VERSION
// is the game version the server accepts (unset: whatever the client sends).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace PlayerIOClient
{
	public static class Server
	{
		const string SERVICE_ROOM = "$service-room$";
		static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		static readonly Dictionary<string, string> users = new Dictionary<string, string>();
		static readonly Dictionary<string, int> products = new Dictionary<string, int>();
		internal static readonly Dictionary<string, Dictionary<string, DatabaseObject>> tables = new Dictionary<string, Dictionary<string, DatabaseObject>>();
		internal static int startingCoins;
		internal static string dailyReward;
		static int nextRoom;

		static readonly Dictionary<string, Func<Room>> roomTypes = new Dictionary<string, Func<Room>>
		{
			{ "LoginRoom", () => new LoginRoom() },
			{ "GuestIDRoom", () => new GuestIDRoom() },
			{ "LobbyRoom", () => new LobbyRoom() },
			{ "UpdateRecoredRoom", () => new UpdateRecordRoom() },
			{ "DailyRewardRoom", () => new DailyRewardRoom() },
			{ "PaymentRoom", () => new PaymentRoom() },
			{ "AccountLinkRoom", () => new AccountLinkRoom() },
			{ "GameRoom", () => new TableRoom(1024, 32768) },
			{ "NoLimitGameRoom", () => new TableRoom(8192, 0) },
			{ "Private Room", () => new TableRoom(1024, 32768) },
			{ "Tournament", () => new TableRoom(1024, 32768) },
		};

		public static string Version = Environment.GetEnvironmentVariable("PLAYERIO_STANDIN_VERSION");

		static Server() { Reset(); }

		/// <summary>
		/// Forgets every room and user and reloads the seed data.
		/// </summary>
		public static void Reset()
		{
			rooms.Clear();
			users.Clear();
			products.Clear();
			tables.Clear();
			string seed = Environment.GetEnvironmentVariable("PLAYERIO_STANDIN_SEED");
			if (string.IsNullOrEmpty(seed)) seed = Path.Combine(AppContext.BaseDirectory, "PlayerIOClient", "seed.json");
			JsonElement root = JsonDocument.Parse(File.ReadAllText(seed)).RootElement;
			startingCoins = root.GetProperty("startingCoins").GetInt32();
			dailyReward = root.GetProperty("dailyReward").GetString();
			foreach (JsonProperty p in root.GetProperty("users").EnumerateObject()) users[p.Name] = p.Value.GetString();
			foreach (JsonProperty p in root.GetProperty("products").EnumerateObject()) products[p.Name] = p.Value.GetInt32();
			foreach (string table in new[] { "PlayerObjects", "Leaderboard" })
			{
				tables[table] = new Dictionary<string, DatabaseObject>();
				foreach (JsonProperty row in root.GetProperty(table).EnumerateObject())
				{
					DatabaseObject o = new DatabaseObject(table, row.Name);
					foreach (JsonProperty v in row.Value.EnumerateObject())
						o.Set(v.Name, v.Value.ValueKind == JsonValueKind.Number ? (object)v.Value.GetInt64() : v.Value.ValueKind == JsonValueKind.String ? v.Value.GetString() : (object)v.Value.GetBoolean());
					tables[table][row.Name] = o;
				}
			}
		}

		internal static void Print(string text) { Engine.Output(text); }

		/// <summary>
		/// The stored row, or null.
		/// </summary>
		public static DatabaseObject Row(string table, string key)
		{
			DatabaseObject o;
			return tables[table].TryGetValue(key, out o) ? o : null;
		}

		internal static string Authenticate(string connectionId, Dictionary<string, string> args)
		{
			string value;
			switch (connectionId)
			{
				case "public":
					string user = args["username"];
					if (args.TryGetValue("register", out value) && value == "true")
					{
						if (users.ContainsKey(user)) throw new PlayerIOError(ErrorCode.InvalidAuth, "The username is already taken");
						users[user] = args["password"];
					}
					else if (!users.TryGetValue(user, out value) || value != args["password"])
						throw new PlayerIOError(ErrorCode.InvalidPassword, "Unknown user or wrong password");
					return "simple" + user;
				case "guestregister":
					return args["userId"];
			}
			throw new PlayerIOError(ErrorCode.InvalidAuth, "Unknown connection " + connectionId);
		}

		internal static string FacebookUser(string accessToken)
		{
			string fbId = FB.UserOfToken(accessToken);
			if (fbId == null) throw new PlayerIOError(ErrorCode.InvalidAuth, "Invalid Facebook access token");
			return "fb" + fbId;
		}

		internal static Room FindRoom(string roomId, string roomType)
		{
			Room room;
			return rooms.TryGetValue(roomId == SERVICE_ROOM ? roomType + roomId : roomId ?? string.Empty, out room) ? room : null;
		}

		internal static Room CreateRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData)
		{
			Func<Room> make;
			if (!roomTypes.TryGetValue(roomType, out make)) throw new PlayerIOError(ErrorCode.UnknownServerType, "Unknown room type: " + roomType);
			string id = roomId == SERVICE_ROOM ? roomType + roomId : roomId ?? "room" + (++nextRoom);
			if (rooms.ContainsKey(id)) throw new PlayerIOError(ErrorCode.RoomAlreadyExists, "A room with the id " + id + " already exists");
			Room room = make();
			room.Id = id;
			room.RoomType = roomType;
			room.Visible = visible;
			room.RoomData = roomData == null ? new Dictionary<string, string>() : new Dictionary<string, string>(roomData);
			rooms[id] = room;
			return room;
		}

		internal static Connection Join(Client client, string roomId, Dictionary<string, string> joinData)
		{
			Room room = FindRoom(roomId, null);
			if (room == null) throw new PlayerIOError(ErrorCode.UnknownRoom, "Unknown room: " + roomId);
			if (room.Connections.Count >= 5) throw new PlayerIOError(ErrorCode.RoomIsFull, "The room is full");
			Connection conn = new Connection(room, client, joinData);
			room.Connections.Add(conn);
			return conn;
		}

		internal static void Closed(Room room)
		{
			rooms.Remove(room.Id);
		}

		internal static RoomInfo[] ListRooms(string roomType, Dictionary<string, string> criteria)
		{
			return rooms.Values.Where(r => r.Visible && r.RoomType == roomType &&
				(criteria == null || criteria.All(c => r.RoomData.ContainsKey(c.Key) && r.RoomData[c.Key] == c.Value)))
				.Select(r => new RoomInfo { Id = r.Id, RoomType = r.RoomType, OnlineUsers = r.Connections.Count, RoomData = new Dictionary<string, string>(r.RoomData) })
				.ToArray();
		}

		/// <summary>
		/// Sends a message from the game server to the clients at every table.
		/// </summary>
		public static void SendToTables(Message message)
		{
			foreach (Room room in rooms.Values.ToArray())
				if (room is TableRoom) foreach (Connection c in room.Connections.ToArray()) c.Deliver(message);
		}

		internal static int ProductCoins(string receipt, string signature)
		{
			int coins;
			try
			{
				string productId = JsonDocument.Parse(receipt).RootElement.GetProperty("productId").GetString();
				if (signature == Sign(receipt) && products.TryGetValue(productId, out coins)) return coins;
			}
			catch (Exception) { }
			return 0;
		}

		/// <summary>
		/// The stand-in store's receipt signature, which the payment room checks.
		/// </summary>
		public static string Sign(string receipt)
		{
			return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt)));
		}
	}
}
