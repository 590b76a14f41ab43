/*
 * Checks rules that need no scene: currency text, card suit and rank from an index, level from
 * experience, and which aspect position a component picks. The tests write shared static state
 * (Screen size, PlayerProfile.Exp, the cached aspect), so parallel runs are turned off for the
 * assembly.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rules that need no scene: currency text, cards, levels and the screen aspect choice.
/// </summary>
public class RulesTests
{
	[Theory]
	[InlineData(999, "₹999")]
	[InlineData(1234, "₹1,234")]
	[InlineData(1234567, "₹12,34,567")]
	public void CurrencyStringOfIntUsesIndianGrouping(int amount, string expected)
	{
		Assert.Equal(expected, Constants.CurrencyString(amount));
	}

	[Theory]
	[InlineData(61.0, "₹61")]
	[InlineData(1.5, "₹1.5")]
	[InlineData(1234.0, "₹1,234")]
	[InlineData(250000.0, "₹2,50,000")]
	public void CurrencyStringOfDoubleBranchesOnItsTextLength(double amount, string expected)
	{
		Assert.Equal(expected, Constants.CurrencyString(amount));
	}

	[Fact]
	public void CardIndexGivesSuitAndRankAndCardsCompareByRankOnly()
	{
		Card card = Card.FromIndex(27);
		Assert.Equal(CardSuit.Hearts, card.Suit);
		Assert.Equal(CardRank.Three, card.Rank);
		Assert.Equal(CardRank.None, new Card().Rank);
		// Indices 1 and 14 share a rank, and 12 ranks above 13, which fits indices running in
		// blocks of thirteen per suit.
		Assert.Equal(0, Card.FromIndex(1).CompareTo(Card.FromIndex(14)));
		Assert.True(Card.FromIndex(12).CompareTo(Card.FromIndex(13)) > 0);
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(6, 3)]
	[InlineData(29, 4)]
	[InlineData(30, 5)]
	public void LevelIsLogTwoOfExperiencePlusTwo(int exp, int level)
	{
		PlayerProfile.Exp = exp;
		Assert.Equal(level, PlayerProfile.Level);
	}

	[Theory]
	[InlineData(1000, 800, 1f)]
	[InlineData(1024, 768, 2f)]
	[InlineData(1200, 800, 3f)]
	[InlineData(1280, 800, 4f)]
	[InlineData(1280, 768, 5f)]
	[InlineData(2400, 1080, 6f)]
	public void AspectAdjustPositionPicksThePositionOfTheScreenAspect(int width, int height, float expectedX)
	{
		Screen.width = width;
		Screen.height = height;
		// Clears the static cached aspect so that the value from an earlier case is not reused for
		// this screen size.
		AspectAdjustPosition.curAspectRatio = ScreenAspect.None;
		GameObject prefab = Engine.MakePrefab(new GameObject("Adjusted"));
		AspectAdjustPosition adjust = prefab.AddComponent<AspectAdjustPosition>();
		adjust.pos5_4 = new Vector3(1, 0, 0);
		adjust.pos4_3 = new Vector3(2, 0, 0);
		adjust.pos3_2 = new Vector3(3, 0, 0);
		adjust.pos16_10 = new Vector3(4, 0, 0);
		adjust.pos5_3 = new Vector3(5, 0, 0);
		adjust.pos16_9 = new Vector3(6, 0, 0);

		// The position is read from the clone, so the adjustment must take effect when the copy is
		// created.
		GameObject placed = (GameObject)Object.Instantiate(prefab);

		Assert.Equal(expectedX, placed.transform.localPosition.x);
	}
}
