// Stand-in for the game server's room logic and Player.IO's BigDB, run in this process. Each room
// answers from the stored data and the request.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PlayerIOClient
{
	public class DatabaseObject
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public string Table { get; private set; }
		public string Key { get; internal set; }

		public DatabaseObject(string table, string key) { Table = table; Key = key; }

		public string GetString(string property) { object v; return properties.TryGetValue(property, out v) ? Convert.ToString(v) : null; }
		public int GetInt(string property) { object v; return properties.TryGetValue(property, out v) ? Convert.ToInt32(v) : 0; }
		public long GetLong(string property) { object v; return properties.TryGetValue(property, out v) ? Convert.ToInt64(v) : 0; }
		public bool GetBool(string property) { object v; return properties.TryGetValue(property, out v) && Convert.ToBoolean(v); }
		public DatabaseObject Set(string property, object value) { properties[property] = value; return this; }

		internal DatabaseObject Copy(string key)
		{
			DatabaseObject o = new DatabaseObject(Table, key);
			foreach (KeyValuePair<string, object> p in properties) o.properties[p.Key] = p.Value;
			return o;
		}
	}

	public class BigDB
	{
		internal BigDB(Client client) { }

		/// <summary>
		/// Hands back a copy of the row, or null when the key is absent.
		/// </summary>
		public void Load(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() =>
			{
				Table(table);
				DatabaseObject row = Server.Row(table, key);
				return row == null ? null : row.Copy(key);
			}, successCallback, errorCallback);
		}

		/// <summary>
		/// Rows in descending order of the index's property; the one index here is "ByWinAmount".
		/// </summary>
		public void LoadRange(string table, string index, object[] indexPath, object start, object stop, int limit,
			Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			PlayerIO.Answer(() =>
			{
				if (index != "ByWinAmount") throw new PlayerIOError(ErrorCode.GeneralError, "Unknown index " + index);
				return Table(table).Values.OrderByDescending(o => o.GetLong("winamount")).Take(limit).Select(o => o.Copy(o.Key)).ToArray();
			}, successCallback, errorCallback);
		}

		static Dictionary<string, DatabaseObject> Table(string table)
		{
			Dictionary<string, DatabaseObject> rows;
			if (!Server.tables.TryGetValue(table, out rows)) throw new PlayerIOError(ErrorCode.GeneralError, "Unknown table " + table);
			return rows;
		}
	}

	public abstract class Room
	{
		public string Id { get; internal set; }
		public string RoomType { get; internal set; }
		internal bool Visible;
		internal Dictionary<string, string> RoomData;
		internal readonly List<Connection> Connections = new List<Connection>();

		internal virtual void Joined(Connection conn) { }
		internal virtual void Received(Connection conn, Message msg) { }
		internal virtual void OnLeave(Connection conn) { }

		internal void Left(Connection conn)
		{
			Connections.Remove(conn);
			OnLeave(conn);
			if (Connections.Count == 0 && !Id.EndsWith("$service-room$")) Server.Closed(this);
		}

		protected static void Send(Connection conn, string type, params object[] values) { conn.Deliver(Message.Create(type, values)); }

		protected static DatabaseObject Profile(string connectUserId) { return Server.Row("PlayerObjects", connectUserId); }

		/// <summary>
		/// The game names guests by their unique id; their accounts are "simple" + that id.
		/// </summary>
		protected static string UserKey(string uniqueId) { return uniqueId.StartsWith("guest") ? "simple" + uniqueId : uniqueId; }
	}

	class LoginRoom : Room
	{
		internal override void Joined(Connection conn)
		{
			string version;
			if (Server.Version != null && (!conn.joinData.TryGetValue("version", out version) || version != Server.Version))
				Send(conn, "VersionError");
			else if (Profile(conn.ConnectUserId) != null)
				SendProfile(conn);
			else
				Send(conn, "CreateProfile");
		}

		internal override void Received(Connection conn, Message msg)
		{
			if (msg.Type != "CreateProfile" || Profile(conn.ConnectUserId) != null) return;
			Server.tables["PlayerObjects"][conn.ConnectUserId] = new DatabaseObject("PlayerObjects", conn.ConnectUserId)
				.Set("nickname", msg.GetString(0)).Set("avatar", (long)msg.GetInt(1)).Set("coins", (long)Server.startingCoins)
				.Set("exp", 0L).Set("handwon", 0L).Set("handplayed", 0L).Set("bestwonamount", 0L).Set("besthand", string.Empty)
				.Set("reward", Server.dailyReward).Set("rewardreceived", false);
			SendProfile(conn);
		}

		static void SendProfile(Connection conn)
		{
			DatabaseObject p = Profile(conn.ConnectUserId);
			Send(conn, "GotProfile", p.GetString("nickname"), p.GetInt("coins"), p.GetInt("exp"), p.GetInt("handwon"),
				p.GetInt("handplayed"), p.GetInt("bestwonamount"), p.GetString("besthand"));
		}
	}

	class GuestIDRoom : Room
	{
		static int lastGuest;

		internal override void Joined(Connection conn)
		{
			string id;
			do id = "guest" + (++lastGuest); while (Profile("simple" + id) != null || Server.Row("Leaderboard", "simple" + id) != null);
			Send(conn, "GuestID", id);
		}
	}

	class LobbyRoom : Room
	{
		internal override void Received(Connection conn, Message msg)
		{
			DatabaseObject p = Profile(conn.ConnectUserId);
			if (msg.Type != "UpdateDetails" || p == null) return;
			Send(conn, "UpdatedData", p.GetInt("coins"), p.GetInt("handplayed"), p.GetInt("handwon"), p.GetInt("bestwonamount"),
				p.GetString("besthand"), p.GetInt("exp"), p.GetString("reward"), p.GetBool("rewardreceived"));
		}
	}

	class UpdateRecordRoom : Room
	{
		internal override void Received(Connection conn, Message msg)
		{
			if (msg.Type != "UpdateRecored") return;
			DatabaseObject p = Profile(UserKey(msg.GetString(0)));
			if (p == null || string.IsNullOrEmpty(msg.GetString(1)))
			{
				Send(conn, "Failed");
				return;
			}
			p.Set("nickname", msg.GetString(1)).Set("avatar", (long)msg.GetInt(2));
			Send(conn, "Success", msg.GetString(1), msg.GetInt(2));
		}
	}

	class DailyRewardRoom : Room
	{
		internal override void Received(Connection conn, Message msg)
		{
			DatabaseObject p = msg.Type == "RewardRecieved" ? Profile(UserKey(msg.GetString(0))) : null;
			if (p == null || p.GetBool("rewardreceived")) return;
			int reward = int.Parse(p.GetString("reward").Split(':')[msg.GetInt(1)]);
			p.Set("coins", p.GetLong("coins") + reward).Set("rewardreceived", true);
		}
	}

	class PaymentRoom : Room
	{
		internal override void Received(Connection conn, Message msg)
		{
			DatabaseObject p = Profile(conn.ConnectUserId);
			if (msg.Type != "Bought" || p == null) return;
			int coins = Server.ProductCoins(msg.GetString(0), msg.GetString(1));
			if (coins > 0) p.Set("coins", p.GetLong("coins") + coins);
			Send(conn, "Status", p.GetInt("coins"), coins > 0);
		}
	}

	class AccountLinkRoom : Room
	{
		static readonly Dictionary<string, string> mergeTokens = new Dictionary<string, string>();

		internal override void Joined(Connection conn)
		{
			if (conn.joinData.ContainsKey("fbId"))
			{
				string token = Guid.NewGuid().ToString("N");
				mergeTokens[token] = conn.ConnectUserId;
				Send(conn, "MergeToken", token);
			}
			else
				Send(conn, Profile(conn.ConnectUserId) != null ? "ExistingUser" : "LinkProfile");
		}

		internal override void Received(Connection conn, Message msg)
		{
			if (msg.Type != "LinkProfile") return;
			string guest;
			if (!mergeTokens.TryGetValue(msg.GetString(1), out guest) || guest != UserKey(msg.GetString(0)))
			{
				Send(conn, "Error", "The account could not be linked.");
				return;
			}
			mergeTokens.Remove(msg.GetString(1));
			foreach (Dictionary<string, DatabaseObject> table in Server.tables.Values)
			{
				DatabaseObject row;
				if (!table.TryGetValue(guest, out row)) continue;
				table.Remove(guest);
				table[conn.ConnectUserId] = row.Copy(conn.ConnectUserId);
			}
			Send(conn, "Success");
		}
	}

	/// <summary>
	/// A card table: welcomes players, seats them and relays chat. Rounds are not played here.
	/// </summary>
	class TableRoom : Room
	{
		readonly int maxStake;
		readonly int maxPot;
		readonly Dictionary<Connection, string> ids = new Dictionary<Connection, string>();
		readonly Dictionary<Connection, int> seats = new Dictionary<Connection, int>();
		readonly Dictionary<Connection, HashSet<Connection>> known = new Dictionary<Connection, HashSet<Connection>>();

		internal TableRoom(int maxStake, int maxPot)
		{
			this.maxStake = maxStake;
			this.maxPot = maxPot;
		}

		int Coins(Connection c) { DatabaseObject p = Profile(c.ConnectUserId); return p == null ? 0 : p.GetInt("coins"); }
		int Seat(Connection c) { int s; return seats.TryGetValue(c, out s) ? s : -1; }

		internal override void Received(Connection conn, Message msg)
		{
			switch (msg.Type)
			{
				case "Ready":
					ids[conn] = msg.GetString(0);
					known[conn] = new HashSet<Connection>(ids.Keys);
					Send(conn, "Welcome", ids[conn], ids[conn], Coins(conn), maxStake, maxPot, -1);
					Send(conn, "GameStatus", string.Concat(ids.Keys.Where(c => c != conn).Select(c => ids[c] + ":" + ids[c] + ":" + Seat(c) + ":" + Coins(c) + ",")), 0);
					break;
				case "TakeSeat":
					int seat = msg.GetInt(0);
					if (seat < 0 || seat >= 5 || seats.ContainsValue(seat) || seats.ContainsKey(conn))
					{
						Send(conn, "SeatTaken");
						break;
					}
					seats[conn] = seat;
					foreach (Connection c in ids.Keys)
					{
						if (known[c].Add(conn)) Send(c, "UserJoined", ids[conn], ids[conn], Coins(conn), seat);
						else Send(c, "TookSeat", ids[conn], seat);
					}
					break;
				case "LeaveSeat":
					if (seats.Remove(conn)) ToKnowing(conn, "LeftSeat", ids[conn]);
					break;
				case "Chat":
					ToKnowing(conn, "Chat", ids[conn], msg.GetString(0));
					break;
			}
		}

		void ToKnowing(Connection about, string type, params object[] values)
		{
			foreach (Connection c in ids.Keys.ToArray()) if (known[c].Contains(about)) Send(c, type, values);
		}

		internal override void OnLeave(Connection conn)
		{
			if (!ids.ContainsKey(conn)) return;
			if (seats.Remove(conn)) ToKnowing(conn, "LeftSeat", ids[conn]);
			ToKnowing(conn, "UserLeft", ids[conn]);
			ids.Remove(conn);
			known.Remove(conn);
		}
	}
}
