/*
 * Drives the table through the host's server command and checks both the screen dump and the
 * outgoing message log. The local player always shows at Seat3, and other players' screen seats
 * are shifted from their server seats; a guest1 already at server seat 0 shows at Seat1 once the
 * local player sits. Round money follows the server amounts: the boot comes off each purse into
 * the pot, and wins and draws pay it back out.
 */
using Xunit;

/// <summary>
/// The table: the game server's messages come through the host's `server` command.
/// </summary>
public class TableTests
{
	/// <summary>
	/// Puts guest1 at server seat 0, then seats the local player through the Seat1 button, which
	/// sends server seat 2.
	/// </summary>
	static GameHost SeatedWithMeera()
	{
		GameHost game = new GameHost();
		game.AtTable();
		game.Do("server UserJoined guest1 guest1 5000 0", "wait 1", "tap Table/Seats/Seat1/SitButton", "wait 1");
		return game;
	}

	[Fact]
	public void TakingASeatSendsTheServerSeatAndShiftsTheSeatedPlayers()
	{
		GameHost game = new GameHost();
		game.AtTable();
		game.Do("server GameStatus \"fb1000002:fb1000002:-1:9000,\" 0", "server UserJoined guest1 guest1 5000 0", "wait 1");
		// Before the local player sits, server seat 0 shows at Seat4.
		Assert.Contains("Seat4/TextFrame/Name \"Meera\"", game.Screen());

		string log = game.Do("tap Table/Seats/Seat1/SitButton", "wait 1");

		Assert.Contains("msg.Type = TakeSeat, 1 entries\n  msg[0] = 2 (Int32)", log);
		Assert.DoesNotContain("Error", log);
		Assert.DoesNotContain("Exception", log);
		string screen = game.Screen();
		Assert.Contains("Seat3/TextFrame/Name \"Priya\"", screen);
		Assert.Contains("Seat1/TextFrame/Name \"Meera\"", screen);
		// Once the local player sits, the shift moves guest1 from Seat4 to Seat1 and leaves Seat4
		// empty.
		Assert.DoesNotContain("Seat4/TextFrame", screen);

		// guest2 at server seat 3 lands on Seat4, and guest5 with seat -1 gets no seat, so Seat0
		// stays empty.
		game.Do("server UserJoined guest2 guest2 7000 3", "server UserJoined guest5 guest5 100 -1", "wait 1");
		screen = game.Screen();
		Assert.Contains("Seat4/TextFrame/Name \"Kabir\"", screen);
		Assert.Contains("Seat3/TextFrame/Money \"₹50,000\"", screen);
		Assert.DoesNotContain("Seat0/TextFrame", screen);
	}

	[Fact]
	public void AnotherPlayerJoinsSitsChatsAndLeaves()
	{
		GameHost game = SeatedWithMeera();
		game.Do("server Chat guest1 \"hello table\"", "wait 1", "server LeftSeat guest1", "wait 1");
		// Leaving the seat posts a notice naming the player.
		Assert.Contains("Canvas/Notice/Text \"Meera left the seat.\"", game.Screen());

		game.Do("server TookSeat guest1 1", "wait 1");
		// Server seat 1 shows at Seat2, one place along, as server seat 0 shows at Seat1.
		Assert.Contains("Seat2/TextFrame/Name \"Meera\"", game.Screen());
		game.Do("server LeftSeat guest1", "server UserLeft guest1", "tap Canvas/Chat/History", "wait 1");

		string screen = game.Screen();
		// After the player leaves, their name is gone from the seats but their message stays in
		// the chat history.
		Assert.DoesNotContain("Name \"Meera\"", screen);
		Assert.Contains("OtherChat(Clone)/Sender \"Meera\"", screen);
		Assert.Contains("OtherChat(Clone)/Text \"hello table\"", screen);
	}

	[Fact]
	public void ARoundTakesTheBootAndTheLocalTurnSeesAndRaises()
	{
		GameHost game = SeatedWithMeera();
		game.Do("server StartingRound", "wait 1");
		Assert.Contains("Canvas/Notice/Text \"Starting round...\"", game.Screen());

		// RoundStarted takes the boot of 4 from each purse (50,000 → 49,996 and 5,000 → 4,996) and
		// sets the pot to 8. Turn index 0 picks guest3, the local player, so the timer runs at
		// Seat3.
		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,\" 0 4 8", "wait 2");
		string screen = game.Screen();
		Assert.Contains("Seat3/TextFrame/Money \"₹49,996\"", screen);
		Assert.Contains("Seat1/TextFrame/Money \"₹4,996\"", screen);
		Assert.Contains("Table/Pot/Amount \"₹8\"", screen);
		Assert.Contains("Seat3/Timer <timer>", screen);
		Assert.Contains("Canvas/TurnPanel/Chaal/Text \"BLIND\"", screen);
		Assert.Contains("Canvas/TurnPanel/Show [button]", screen);

		Assert.Contains("msg.Type = SeeCards", game.Do("tap Canvas/TurnPanel/SeeCards"));
		game.Do("server Seen guest3", "server Hand 0 13 26", "wait 3");
		screen = game.Screen();
		Assert.Contains("Seat3/Hand/Card1 <card13>", screen);
		// Once the local player has seen their cards, the button reads CHAAL instead of BLIND and
		// the bet doubles the boot to ₹8.
		Assert.Contains("Canvas/TurnPanel/Chaal/Text \"CHAAL\"", screen);
		Assert.Contains("BetManager/Amount \"₹8\"", screen);

		string log = game.Do("tap Canvas/TurnPanel/BetManager/Raise", "tap Canvas/TurnPanel/Chaal");
		// Raise before Chaal sends true as the raise flag.
		Assert.Contains("msg.Type = Chaal, 1 entries\n  msg[0] = True", log);
		game.Do("server Chaal guest3 true 16 24", "wait 1");
		screen = game.Screen();
		// The server's Chaal of 16 takes 49,996 down to 49,980, the pot becomes 24, and the turn
		// moves to Seat1.
		Assert.Contains("Seat3/TextFrame/Money \"₹49,980\"", screen);
		Assert.Contains("Table/Pot/Amount \"₹24\"", screen);
		Assert.Contains("Seat1/Timer <timer>", screen);
		Assert.DoesNotContain("Canvas/TurnPanel/Chaal", screen);
	}

	[Fact]
	public void SideshowIsAskedRejectedAndAccepted()
	{
		GameHost game = SeatedWithMeera();
		// Turn index 1 in the order guest1, guest3, guest2 gives the local player (guest3) the
		// turn.
		game.Do("server UserJoined guest2 guest2 7000 4", "server StartingRound", "server RoundStarted \"guest1,guest3,guest2,\" 1 4 12", "wait 2",
			"tap Canvas/TurnPanel/SeeCards", "server Seen guest1", "server Seen guest3", "server Hand 0 13 26", "wait 2");

		Assert.Contains("msg.Type = Sideshow", game.Do("tap Canvas/TurnPanel/Sideshow"));
		// A request from the local player to guest1 shows a waiting notice until the answer comes.
		game.Do("server Sideshow guest3 guest1 20", "wait 1");
		Assert.Contains("\"Waiting for response.\"", game.Screen());
		game.Do("server SideshowReject", "wait 1");
		Assert.Contains("\"Sideshow request rejected.\"", game.Screen());

		// A request from guest2 to the local player opens the accept or reject panel, and an
		// accepted result closes it.
		game.Do("server Sideshow guest2 guest3 28", "wait 1");
		Assert.Contains("\"Kabir sent you a sideshow requested.\"", game.Screen());
		Assert.Contains("msg.Type = SideshowAccept", game.Do("tap Canvas/SideshowResponse/Accept"));
		game.Do("server SideshowAccept guest3 guest2", "wait 1");
		string screen = game.Screen();
		Assert.Contains("\"You won the sideshow.\"", screen);
		Assert.DoesNotContain("SideshowResponse", screen);

		// A sideshow that resolves on guest3's turn passes the turn to the next player in the
		// order, guest1 at Seat1.
		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,guest2,\" 0 4 12", "wait 2", "server Sideshow guest3 guest2 20", "server SideshowAccept guest3 guest2", "wait 1");
		screen = game.Screen();
		Assert.Contains("Seat1/Timer <timer>", screen);
		Assert.DoesNotContain("Seat3/Timer", screen);
	}

	[Fact]
	public void PackAndShowAreSentOnTheLocalTurn()
	{
		GameHost game = SeatedWithMeera();
		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,\" 0 4 8", "wait 2");

		Assert.Contains("msg.Type = Show", game.Do("tap Canvas/TurnPanel/Show"));
		game.Do("server Show guest3", "wait 1");
		// The show costs another 4 on top of the boot: 49,996 − 4 = 49,992.
		Assert.Contains("Seat3/TextFrame/Money \"₹49,992\"", game.Screen());

		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,\" 0 4 8", "wait 2");
		Assert.Contains("msg.Type = Pack", game.Do("tap Canvas/TurnPanel/Pack"));
		game.Do("server Pack guest3", "wait 1");
		Assert.DoesNotContain("Canvas/TurnPanel/Pack", game.Screen());
	}

	[Fact]
	public void RoundEndsPayTheWinnerAndShowTheMessages()
	{
		GameHost game = SeatedWithMeera();
		// Hands come as name:i,j,k; the Card0 to Card2 slots show the three indices in order.
		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,\" 0 4 8", "wait 2", "server Won guest3 true 8 \"guest3:0,13,26;guest1:1,2,3;\"", "wait 1");
		string screen = game.Screen();
		Assert.Contains("Canvas/WinnerPanel/Amount \"₹8\"", screen);
		// The winner gets the pot of 8 back: 49,996 + 8 = 50,004.
		Assert.Contains("Seat3/TextFrame/Money \"₹50,004\"", screen);
		Assert.Contains("Seat1/Hand/Card2 <card3>", screen);
		Assert.Contains("Seat3/Hand/Card1 <card13>", screen);

		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,\" 0 4 8", "wait 2", "server Won guest1 false 8", "wait 1");
		// When another player wins without a show, only a notice with the pot is shown.
		Assert.Contains("\"Meera won the pot. ₹8\"", game.Screen());

		// A draw splits the pot of 10 between the two, so each gets 5 (49,996 + 5 = 50,001), and
		// the pot tokens are cleared.
		game.Do("server StartingRound", "server RoundStarted \"guest3,guest1,\" 0 4 10", "wait 2", "server Draw \"guest3,guest1\" \"guest3:0,13,26;guest1:1,14,27;\"", "wait 1");
		screen = game.Screen();
		Assert.Contains("\"Game was drawn!\"", screen);
		Assert.Contains("Seat3/TextFrame/Money \"₹50,001\"", screen);
		Assert.DoesNotContain("Table/Pot/Token", screen);

		game.Do("server StartingRound", "server RoundStarted \"guest1,guest3,\" 0 4 8", "wait 2", "server Timeout guest1 guest3", "wait 1");
		Assert.Contains("\"Meera timed out.\"", game.Screen());
		game.Do("server StopRoundStart", "wait 1");
		Assert.Contains("\"Not enough players to start round.\"", game.Screen());
		// Each server notice replaces the one before, so only the last, NotEnoughMoney, can be
		// read after these three.
		game.Do("server NotEnoughMoney", "server CantStartRound", "server MaxPot", "wait 1");
		Assert.Contains("\"You don't have enough money to play.\"", game.Screen());
	}

	[Fact]
	public void StandUpBackLobbyAndHelp()
	{
		GameHost game = SeatedWithMeera();
		Assert.Contains("msg.Type = LeaveSeat", game.Do("tap Canvas/Menu/StandUp"));
		// Sit sends the same server seat 2 that was taken before standing up.
		Assert.Contains("msg.Type = TakeSeat, 1 entries\n  msg[0] = 2 (Int32)", game.Do("wait 1", "tap Canvas/Menu/Sit"));
		game.Do("tap Canvas/Menu/Help");
		Assert.Contains("Canvas/HelpPanel (OpenHelpPanel)", game.Screen());
		game.Do("key Escape");
		Assert.DoesNotContain("Canvas/HelpPanel", game.Screen());

		// Going to the lobby asks for confirmation first, and Yes loads MainMenu.
		game.Do("tap Canvas/Menu/Back", "tap Canvas/ExitPanel/Lobby");
		Assert.Contains("Canvas/MessageBox/Text \"Are you sure?\"", game.Screen());
		game.Do("tap Canvas/MessageBox/Buttons/Yes", "wait 3");
		Assert.Contains("Scene: MainMenu", game.Screen());
	}

	[Fact]
	public void SwitchTableJoinsAnotherRoom()
	{
		GameHost game = new GameHost();
		game.AtTable();

		string log = game.Do("tap Canvas/Menu/Back", "tap Canvas/ExitPanel/SwitchTable", "wait 3");

		// The first switch joins room2.
		Assert.Contains("in room2: msg.Type = Ready", log);
		Assert.Contains("Scene: Game", game.Screen());

		game.Call("PlayerIOClient.Server", "CreateRoom", null, "GameRoom", true, null);
		game.Call("PlayerIOClient.Server", "CreateRoom", null, "GameRoom", true, null);
		log = game.Do("tap Canvas/Menu/Back", "tap Canvas/ExitPanel/SwitchTable", "wait 3");
		// With two more rooms created, the switch joins room3 and not room4.
		Assert.Contains("in room3: msg.Type = Ready", log);
		Assert.DoesNotContain("in room4: msg.Type = Ready", log);

		game.Call("PlayerIOClient.Server", "CreateRoom", "EMPTYING", "GameRoom", true, null);
		// A second client joins the EMPTYING room and disconnects while the switch is in progress,
		// and the game then falls back to MainMenu.
		dynamic leaving = game.JoinAs("other", "EMPTYING");
		game.Do("tap Canvas/Menu/Back", "tap Canvas/ExitPanel/SwitchTable");
		leaving.Disconnect();
		game.Do("wait 3");
		Assert.Contains("Scene: MainMenu", game.Screen());
	}

	[Fact]
	public void InviteSharesThePrivateRoomCode()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/PrivateTable", "tap Canvas/PrivateTablePanel/Create", "wait 2");

		string log = game.Do("tap Table/Seats/Seat2/InviteButton");

		// The share text carries an 8-character room code of uppercase letters and digits.
		Assert.Matches("Share: Teen Patti \\|  \\| join me on Teen PattiGame private table. Room Id: [A-Z0-9]{8}", log);
	}
}
