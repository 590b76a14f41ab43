/// <summary>
/// Card index / 13; None for an index outside the deck.
/// </summary>
public enum CardSuit
{
	None = -1,
	Clubs,
	Diamonds,
	Hearts,
	Spades
}
