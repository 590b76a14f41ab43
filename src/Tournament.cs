/// <summary>
/// The tournament table: Game's table with the tournament's fee and buy-in.
/// </summary>
public class Tournament : Game
{
	public static int tournamentEntryFee;
	public static int tournamentBuyInAmount;
}
