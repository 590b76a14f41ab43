/// <summary>
/// Card index % 13, lowest to highest; None for an index outside the deck.
/// </summary>
public enum CardRank
{
	None = -1,
	Two,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	Ten,
	Jack,
	Queen,
	King,
	Ace
}
