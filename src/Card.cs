/*
 * Decodes a card from a single index: rank is id % 13 and suit is id / 13. Index 27, for example,
 * gives rank value 1 and suit value 2. Cards are ordered by rank alone, and a default card has
 * index -1 and None for both suit and rank.
 */
using System;

public class Card : IComparable<Card>{
    private int index = -1;
    private CardSuit suit;
    private CardRank rank;
    
    public Card(){
        this.index = -1;
        this.suit = CardSuit.None;
        this.rank = CardRank.None;
    }

    public int Index { 
        get {return index;}
    }
    public CardSuit Suit { 
        get {return suit;}
    }
    public CardRank Rank { 
        get {return rank;}
    }

    public static Card FromIndex(int id){
        Card card = new Card();
        card.index = id;
        card.rank = (CardRank)(id % 13);
        card.suit = (CardSuit)(id / 13);
        return card;
    }

    public int CompareTo(Card o){
        // Suit is ignored, so two cards of equal rank compare as 0.
        return (int)this.rank - (int)o.rank;
    }

    public override string ToString(){
        return string.Format("[Card: Index={0}, Suit={1}, Rank={2}]", Index, Suit, Rank);
    }
}
