using System.Collections.Generic;
using PlayerIOClient;

/// <summary>
/// The tournament table: Game's table, plus the tournament's result handed to the standings.
/// </summary>
public class Tournament : Game
{
	public static int tournamentEntryFee;
	public static int tournamentBuyInAmount;

	void OnEnable()
	{
		gameConnection.AddOnMessage(OnTournamentMessage);
	}

	void OnDisable()
	{
		gameConnection.OnMessage -= OnTournamentMessage;
	}

	/// <summary>
	/// "TournamentWon" names the winner in field 0 and the standings in field 3 as
	/// "serverSeat:playerId:money;" entries.
	/// </summary>
	void OnTournamentMessage(object sender, Message msg)
	{
		if (msg.Type != "TournamentWon")
			return;

		// The standings name players by server seat: the displayed seat less the rotation.
		Dictionary<int, Player> seated = new Dictionary<int, Player>();
		foreach (Player p in players.Values)
		{
			if (p.seat != -1)
			{
				int serverSeat = (p.seat - avgSeatRotation + MAX_SEAT) % MAX_SEAT;
				seated[serverSeat] = new Player(serverSeat, p.UniqueId, p.Nickname, p.seat) { profileImg = p.profileImg };
			}
		}

		GameMessageManager._instance.ShowDualMessage(string.Format(Constants.TOURNAMENT_WON_MSGFORMAT, players[msg.GetString(0)].Nickname), Constants.ROOM_CLOSE_MESSAGE);
		TournamentLeaderboard._instance.ExtractRecordFromMsg(msg, seated);
	}
}
