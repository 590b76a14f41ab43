using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// Sign-in and the menu screens, each from the start through the host.
/// </summary>
public class MenuTests
{
	[Fact]
	public void NewGuestChecksTheNicknameThenRegistersAndReachesTheMenu()
	{
		GameHost game = new GameHost();
		// A two-letter nickname is tried first; the error must already be on the screen dump taken
		// right after.
		game.Do("wait 3", "tap Canvas/Buttons/GuestButton", "type Canvas/LoginPanel/Nickname ab", "tap Canvas/LoginPanel/Register");
		Assert.Contains("Canvas/LoginPanel/Error \"Nickname is invalid\"", game.Screen());
		// Do returns only what these commands printed, so the absent "guest ID room" line shows
		// that a nickname led by a digit starts no connection either.
		Assert.DoesNotContain("guest ID room", game.Do("type Canvas/LoginPanel/Nickname 7abcde", "tap Canvas/LoginPanel/Register", "wait 1"));
		Assert.Contains("Canvas/LoginPanel/Error \"Nickname is invalid\"", game.Screen());

		string log = game.Do("type Canvas/LoginPanel/Nickname Priya", "tap Canvas/LoginPanel/Avatars/Avatar3", "tap Canvas/LoginPanel/Register", "wait 4");

		// Only the valid nickname reaches the server; the menu then shows the new guest's
		// defaults, with ₹50,000 in Indian digit grouping.
		Assert.Contains("Connected to guest ID room", log);
		string screen = game.Screen();
		Assert.Contains("Scene: MainMenu", screen);
		Assert.Contains("BasicDetails/Name \"Priya\"", screen);
		Assert.Contains("BasicDetails/ProfilePic <avatar3>", screen);
		Assert.Contains("\"Level - 1\"", screen);
		Assert.Contains("Coin \"₹50,000\"", screen);
	}

	[Fact]
	public void ExistingGuestSignsInAgainAfterLogout()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		// Logout goes through Settings; the guest's identity must outlive it, since the later
		// GuestButton tap types no nickname.
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Settings", "wait 2", "tap Canvas/Logout", "wait 2");
		Assert.Contains("Scene: Authentication", game.Screen());

		string log = game.Do("tap Canvas/Buttons/GuestButton", "wait 4");

		// An existing guest skips the guest ID room that a new sign-up connects to, yet reaches
		// the menu under the same name.
		Assert.DoesNotContain("guest ID room", log);
		string screen = game.Screen();
		Assert.Contains("Scene: MainMenu", screen);
		Assert.Contains("BasicDetails/Name \"Priya\"", screen);
	}

	[Fact]
	public void FacebookSignInCreatesTheProfileFromTheFirstNameAndLoadsThePicture()
	{
		GameHost game = new GameHost();
		game.Do("wait 3", "tap Canvas/Buttons/FacebookButton", "wait 4");

		string screen = game.Screen();
		Assert.Contains("Scene: MainMenu", screen);
		Assert.Contains("BasicDetails/Name \"Ravi\"", screen);
		Assert.Contains("BasicDetails/ProfilePic <fb1000001>", screen);
		Assert.Equal("Ravi", game.Profile().GetString("nickname"));
	}

	[Fact]
	public void AnotherServerVersionAsksForAnUpdateAndUnblocksTheButtons()
	{
		GameHost game = new GameHost();
		game.SetStatic("PlayerIOClient.Server", "Version", "2.0");
		game.NewGuest();

		Assert.Contains("LoginText \"Please update your game.\"", game.Screen());
		// After the wait the game must be back on the authentication scene with no overlay left
		// over its buttons.
		game.Do("wait 4");
		string screen = game.Screen();
		Assert.Contains("Scene: Authentication", screen);
		Assert.DoesNotContain("Canvas/Overlay", screen);
	}

	[Fact]
	public void MenuReportsTheCoinsLostAtTheTable()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/FindGame", "wait 2");
		// While seated, the server row drops from the starting 50,000 to 40,000; back at the menu
		// the game must report 50,000 - 40,000 = 10,000 lost and show the new balance.
		game.Profile().Set("coins", 40000L);

		game.Do("tap Canvas/Menu/Back", "tap Canvas/ExitPanel/Lobby", "tap Canvas/MessageBox/Buttons/Yes", "wait 3");

		string screen = game.Screen();
		Assert.Contains("Scene: MainMenu", screen);
		Assert.Contains("\"You lost ₹10,000 in your last match.\"", screen);
		Assert.Contains("Coin \"₹40,000\"", screen);
	}

	[Fact]
	public void DailyRewardChestCreditsTheCoins()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		// A fresh guest must find the reward panel open on reaching the menu.
		Assert.Contains("Canvas/DailyRewardPanel (Open)", game.Screen());

		game.Do("tap Canvas/DailyRewardPanel/Chest2", "wait 2");

		string screen = game.Screen();
		// Chest2 gives 5,000 here, so 50,000 + 5,000 = 55,000 must show on screen and sit in the
		// server row, which also gets rewardreceived set.
		Assert.Contains("\"Congratulation\\n You Earn ₹5,000\"", screen);
		Assert.Contains("Coin \"₹55,000\"", screen);
		Assert.Equal(55000, game.Profile().GetInt("coins"));
		Assert.True(game.Profile().GetBool("rewardreceived"));
	}

	[Fact]
	public void ClaimingFromTheRewardButtonHidesItAndTheNextAccountGetsItsReward()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "wait 1");
		((dynamic)game.Type("DailyReward").GetField("connection").GetValue(null)).Disconnect();
		game.Do("tap Canvas/BottomPanel/Button Panel/DailyRewardButton", "wait 1", "tap Canvas/DailyRewardPanel/Chest0", "wait 2");
		Assert.DoesNotContain("DailyRewardButton", game.Screen());

		// After logout and Facebook sign-in the reward panel must open again, so the guest's claim
		// does not carry over to this account.
		game.Do("tap Canvas/MessageBox/Close", "tap Canvas/Menu/Settings", "wait 2", "tap Canvas/Logout", "wait 2", "tap Canvas/Buttons/FacebookButton", "wait 4");

		string screen = game.Screen();
		Assert.Contains("BasicDetails/Name \"Ravi\"", screen);
		Assert.Contains("Canvas/DailyRewardPanel (Open)", screen);
	}

	[Fact]
	public void FindGameCreatesATableAndNoLimitNeedsEnoughCoins()
	{
		GameHost game = new GameHost();
		// With only 8,000 starting coins the no-limit table must refuse the player.
		game.SetStatic("PlayerIOClient.Server", "startingCoins", 8000);
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/NoLimitGame");
		Assert.Contains("\"You don't have enough money to play.\"", game.Screen());

		// BUSY is made ahead with four other players; a fifth joins after the FindGame tap but
		// before the wait, and the player must stay on the menu.
		game.Call("PlayerIOClient.Server", "CreateRoom", "BUSY", "GameRoom", true, null);
		for (int i = 0; i < 4; i++)
			game.JoinAs("other" + i, "BUSY");
		game.Do("tap Canvas/MessageBox/Close", "tap Canvas/Menu/FindGame");
		dynamic late = game.JoinAs("late", "BUSY");
		game.Do("wait 2");
		Assert.Contains("Scene: MainMenu", game.Screen());

		// Once that fifth player leaves, the same tap must take the player into BUSY, as the Ready
		// message logged for it shows.
		late.Disconnect();
		string log = game.Do("tap Canvas/Menu/FindGame", "wait 2");

		Assert.Contains("in BUSY: msg.Type = Ready", log);
		string screen = game.Screen();
		Assert.Contains("Scene: Game", screen);
		Assert.Contains("Canvas/FixedText \"Maximum Pot\\n ₹32,768\\nMaximum Stake\\n₹1,024\"", screen);
	}

	[Fact]
	public void PrivateTableChecksTheCodeAndCreatesOrJoinsARoom()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		// An empty code and an unknown one must both give the same message.
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/PrivateTable", "tap Canvas/PrivateTablePanel/Join", "wait 1");
		Assert.Contains("\"Please enter a valid code.\"", game.Screen());
		game.Do("tap Canvas/MessageBox/Close", "type Canvas/PrivateTablePanel/Code NOPE1234", "tap Canvas/PrivateTablePanel/Join", "wait 1");
		Assert.Contains("\"Please enter a valid code.\"", game.Screen());

		// FRIENDS1 stays empty while CROWDED1 gets five others, which the game must report as
		// full; the empty room is then joined.
		game.Call("PlayerIOClient.Server", "CreateRoom", "FRIENDS1", "Private Room", false, null);
		game.Call("PlayerIOClient.Server", "CreateRoom", "CROWDED1", "Private Room", false, null);
		for (int i = 0; i < 5; i++)
			game.JoinAs("other" + i, "CROWDED1");
		game.Do("tap Canvas/MessageBox/Close", "type Canvas/PrivateTablePanel/Code CROWDED1", "tap Canvas/PrivateTablePanel/Join", "wait 1");
		Assert.Contains("\"Room is full.\"", game.Screen());
		string log = game.Do("tap Canvas/MessageBox/Close", "type Canvas/PrivateTablePanel/Code FRIENDS1", "tap Canvas/PrivateTablePanel/Join", "wait 2");
		Assert.Contains("Scene: PrivateRoom", game.Screen());
		Assert.Contains("in FRIENDS1: msg.Type = Ready", log);
	}

	[Fact]
	public void CreatingAPrivateTableShowsItsCodeOnTheInviteButton()
	{
		GameHost game = new GameHost();
		game.NewGuest();

		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/PrivateTable", "tap Canvas/PrivateTablePanel/Create", "wait 2");

		string screen = game.Screen();
		Assert.Contains("Scene: PrivateRoom", screen);
		// The code must be eight capital letters or digits.
		Assert.Matches("Canvas/InviteButton/Code \"[A-Z0-9]{8}\"", screen);
		Assert.Contains("Canvas/InviteDetails (Open)", screen);
	}

	[Fact]
	public void TournamentTiersSetTheLabelsAndJoinNeedsTheCoins()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		// TIER0 is a tournament room with a 500 entry fee and four others; one more joins after
		// the Join tap, before the wait.
		game.Call("PlayerIOClient.Server", "CreateRoom", "TIER0", "Tournament", true, new Dictionary<string, string> { { "Tournament_Entry_Fee", "500" } });
		for (int i = 0; i < 4; i++)
			game.JoinAs("other" + i, "TIER0");
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Tournament", "tap Canvas/TournamentPanel/Join");
		game.JoinAs("late", "TIER0");
		// Tier2's labels are checked, and its Join must be disabled for a guest holding the
		// starting 50,000.
		game.Do("wait 2", "tap Canvas/TournamentPanel/Tier2");
		string screen = game.Screen();
		Assert.Contains("BuyIn \"Buy In\\n₹50,000\"", screen);
		Assert.Contains("EntryFee \"Entry Fee\\n₹10,000\"", screen);
		Assert.Contains("WinningAmount \"Winning Amount\\n₹2,50,000\"", screen);
		Assert.Contains("Canvas/TournamentPanel/Join [button, disabled]", screen);

		// Tier1 must still be joinable and lead to the tournament scene.
		game.Do("tap Canvas/TournamentPanel/Tier1", "tap Canvas/TournamentPanel/Join", "wait 2");

		Assert.Contains("Scene: Tournament", game.Screen());
	}

	[Fact]
	public void TheFirstTournamentTierNeedsTheCoinsToo()
	{
		GameHost game = new GameHost();
		// Even the first tier's Join must be disabled when the guest starts with 2,000 coins.
		game.SetStatic("PlayerIOClient.Server", "startingCoins", 2000);
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Tournament");
		Assert.Contains("Canvas/TournamentPanel/Join [button, disabled]", game.Screen());
	}

	[Fact]
	public void LeaderboardRanksByWinAmountAndShowsTheLocalRank()
	{
		GameHost game = new GameHost();
		game.NewGuest();

		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Leaderboard", "wait 3");

		string screen = game.Screen();
		// IndexOf positions in the screen dump give the listing order, which must run Anil, Meera,
		// Kabir; a missing name gives -1 and fails the check.
		int anil = screen.IndexOf("Name \"Anil\"");
		int meera = screen.IndexOf("Name \"Meera\"");
		int kabir = screen.IndexOf("Name \"Kabir\"");
		Assert.True(anil >= 0 && anil < meera && meera < kabir);
		Assert.Contains("Details/Amount \"₹9,00,000\"", screen);
		Assert.Contains("AvatarFrame/Avatar <avatar2>", screen);
		// The local player's own rank row must read 4 and carry the guest's name.
		Assert.Contains("Canvas/LocalPlayer/RankFrame/Rank \"4\"", screen);
		Assert.Contains("Canvas/LocalPlayer/Name \"Priya\"", screen);
		game.Do("tap Canvas/Back", "wait 2");
		Assert.Contains("Scene: MainMenu", game.Screen());
	}

	[Fact]
	public void StoreShowsPricesAndAnUnpaidPurchaseIsCancelled()
	{
		GameHost game = new GameHost();
		game.NewGuest();

		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Store", "wait 2", "tap Canvas/Items/Item0/Buy", "wait 1");

		string screen = game.Screen();
		Assert.Contains("Canvas/Items/Item0/Price \"₹61\"", screen);
		Assert.Contains("Canvas/Items/Item4/Price \"₹300\"", screen);
		Assert.Contains("\"Purchase Cancelled\"", screen);
		Assert.Equal(50000, game.Profile().GetInt("coins"));
	}

	[Fact]
	public void PaidPurchaseSendsTheReceiptAndCreditsTheCoins()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Store", "wait 2");
		// StandInPaid is set after the store opens and before Buy, so this purchase counts as
		// paid; the Bought message must reach the server and 50,000 + 100,000 = 150,000 land in
		// the row.
		game.SetStatic("Soomla.Store.StoreInventory", "StandInPaid", true);

		string log = game.Do("tap Canvas/Items/Item0/Buy", "tap Canvas/Back", "wait 2");

		Assert.Contains("msg.Type = Bought", log);
		string screen = game.Screen();
		Assert.Contains("Scene: Store", screen);
		Assert.Contains("\"₹1,00,000 Purchased\"", screen);
		Assert.Equal(150000, game.Profile().GetInt("coins"));
	}

	[Fact]
	public void SettingsSaveTogglesNicknameAndAvatarAndLogOut()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		// Music is toggled and the nickname and avatar changed, all saved by one Save.
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Settings", "wait 2", "tap Canvas/Toggles/Music",
			"type Canvas/Profile/Nickname Priyanka", "tap Canvas/Profile/ChangeAvatar", "tap Canvas/AvatarPanel/Avatar4", "tap Canvas/Save", "wait 1");
		Assert.Contains("\"Changes saved.\"", game.Screen());
		Assert.Equal("Priyanka", game.Profile().GetString("nickname"));
		Assert.Equal(4, game.Profile().GetInt("avatar"));

		// The saved avatar 4 must appear at a seat after sitting at a new table.
		game.Do("tap Canvas/Close", "wait 2", "tap Canvas/Menu/FindGame", "wait 2", "tap Table/Seats/Seat1/SitButton", "wait 1");
		Assert.Contains("Seat3/ProfileImgFrame/ProfileImg <avatar4>", game.Screen());

		game.Do("tap Canvas/Menu/Back", "tap Canvas/ExitPanel/Lobby", "tap Canvas/MessageBox/Buttons/Yes", "wait 3", "tap Canvas/Menu/Settings", "wait 2");
		string screen = game.Screen();
		// After leaving the table and reopening Settings, Music must stay off while Vibration
		// keeps its check mark and the nickname field holds the saved name.
		Assert.DoesNotContain("Music/CheckMark", screen);
		Assert.Contains("Vibration/CheckMark <check>", screen);
		Assert.Contains("Canvas/Profile/Nickname [input \"Priyanka\"]", screen);
		game.Do("tap Canvas/Logout", "wait 2");
		Assert.Contains("Scene: Authentication", game.Screen());
	}

	[Fact]
	public void LinkingMovesTheGuestProfileToTheFacebookUser()
	{
		GameHost game = new GameHost();
		game.NewGuest();

		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/BottomPanel/Button Panel/FacebookLinkButton", "wait 3");

		Assert.Null(game.Call("PlayerIOClient.Server", "Row", "PlayerObjects", "simpleguest3"));
		Assert.Equal("Priya", game.Call("PlayerIOClient.Server", "Row", "PlayerObjects", "fb1000001").GetString("nickname"));
		Assert.DoesNotContain("FacebookLinkButton", game.Screen());
	}

	[Fact]
	public void LinkingAKnownFacebookUserMovesNothing()
	{
		Environment.SetEnvironmentVariable("FB_STANDIN_USER", "1000002:Anil");
		try
		{
			GameHost game = new GameHost();
			game.NewGuest();

			game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/BottomPanel/Button Panel/FacebookLinkButton", "wait 3");

			// Linking to this user must leave the guest row in place and the Facebook row's
			// nickname as Anil, not Priya.
			Assert.NotNull(game.Call("PlayerIOClient.Server", "Row", "PlayerObjects", "simpleguest3"));
			Assert.Equal("Anil", game.Call("PlayerIOClient.Server", "Row", "PlayerObjects", "fb1000002").GetString("nickname"));
			Assert.DoesNotContain("FacebookLinkButton", game.Screen());
		}
		finally
		{
			Environment.SetEnvironmentVariable("FB_STANDIN_USER", null);
		}
	}
}
