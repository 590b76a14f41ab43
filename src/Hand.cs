/// <summary>
/// A player's three cards; a cleared hand holds cards with index -1.
/// </summary>
public class Hand
{
	public Card[] cards = { new Card(), new Card(), new Card() };

	public void Clear()
	{
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i] = new Card();
		}
	}

	public void Set(int c1, int c2, int c3)
	{
		cards[0] = Card.FromIndex(c1);
		cards[1] = Card.FromIndex(c2);
		cards[2] = Card.FromIndex(c3);
	}

	public override string ToString()
	{
		return string.Format("[Hand: {0}, {1}, {2}]", cards[0], cards[1], cards[2]);
	}
}
