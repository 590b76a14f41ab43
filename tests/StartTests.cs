/*
 * Checks the start flow from Initialize to the sign-in screen, and that Escape steps back one
 * level at a time: first it closes the sign-up panel, then it asks for confirmation, and
 * confirming quits.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TheGameStartsAtInitializeAndOpensTheSignInScreen()
	{
		GameHost game = new GameHost();
		Assert.Contains("Scene: Initialize", game.Screen());

		string screen = game.Do("wait 3", "screen");

		Assert.Contains("Scene: Authentication", screen);
		Assert.Contains("Canvas/Buttons/GuestButton [button]", screen);
		Assert.Contains("Canvas/Buttons/FacebookButton [button]", screen);
	}

	[Fact]
	public void BackClosesTheSignUpPanelThenAsksThenQuits()
	{
		GameHost game = new GameHost();
		// The guest button opens the sign-up panel, and the first Escape only closes it.
		game.Do("wait 3", "tap Canvas/Buttons/GuestButton", "wait 1", "key Escape", "wait 1");
		Assert.DoesNotContain("Canvas/LoginPanel", game.Screen());
		game.Do("key Escape");
		Assert.Contains("Canvas/MessageBox/Text \"Are you sure?\"", game.Screen());

		Assert.Contains("Application.Quit", game.Do("tap Canvas/MessageBox/Buttons/Yes"));
	}
}
