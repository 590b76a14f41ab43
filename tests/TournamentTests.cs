/*
 * Joins a tournament table, sends TournamentWon, and checks the winner notice, the room close
 * countdown, and the standings panel, which can be closed and opened again from the menu.
 */
using Xunit;

public class TournamentTests
{
	[Fact]
	public void TournamentWonShowsTheWinnerAndTheStandingsByMoney()
	{
		GameHost game = new GameHost();
		game.NewGuest();
		game.Do("tap Canvas/DailyRewardPanel/Close", "tap Canvas/Menu/Tournament", "tap Canvas/TournamentPanel/Join", "wait 2",
			"server UserJoined guest1 guest1 2500 0", "wait 1", "tap Table/Seats/Seat1/SitButton", "wait 1");
		Assert.Contains("Scene: Tournament", game.Screen());

		// Standings entries are colon-separated triples split by semicolons. The rows come out by
		// money, highest first, so guest1 with 9000 takes Row0 even though it is listed second.
		game.Do("server TournamentWon guest1 0 0 \"2:guest3:1000;0:guest1:9000;\"", "wait 1");
		Assert.Contains("Canvas/Notice/Text \"Meera won the tournament.\"", game.Screen());
		// After this wait the notice changes to the close countdown and the standings open by
		// themselves.
		game.Do("wait 1.5");

		string screen = game.Screen();
		Assert.Contains("Canvas/Notice/Text \"Room will close in 25 seconds\"", screen);
		Assert.Contains("Canvas/Standings (Open)", screen);
		Assert.Contains("Canvas/Standings/Row0/Frame/Avatar <avatar2>", screen);
		Assert.Contains("Canvas/Standings/Row0/Name \"Meera\"", screen);
		Assert.Contains("Canvas/Standings/Row0/Money \"9000\"", screen);
		Assert.Contains("Canvas/Standings/Row1/Name \"Priya\"", screen);
		Assert.Contains("Canvas/Standings/Row1/Money \"1000\"", screen);
		game.Do("tap Canvas/Standings/Close");
		Assert.DoesNotContain("Canvas/Standings/Row0", game.Screen());
		game.Do("tap Canvas/Menu/Standings");
		Assert.Contains("Canvas/Standings/Row0/Name \"Meera\"", game.Screen());
	}
}
