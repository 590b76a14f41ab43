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
}
