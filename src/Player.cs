/*
 * Holds one table player's identity, seat, money, hand and round flags; both constructors end in
 * NewRound, so a new player starts blind, not packed, with a cleared hand.
 */
using UnityEngine;

public class Player {

    private int id;
    private string uniqueId;
    private string nickname;

    /// <summary>
    /// Stays -1 when no seat is given; PlayerSpot skips the card tween to the dealer for -1.
    /// </summary>
    public int seat = -1; 

    public bool packed = false;

    public int money;
    public Sprite profileImg;

    public Hand hand = new Hand();

    public bool blind = true;

    public Player(int id, string uniqueId, int seat = -1) {
        this.id = id;
        this.uniqueId = uniqueId;
        this.seat = seat;
        NewRound();
    }

    public Player(int id, string uniqueId,string nick, int seat = -1)
    {
        this.id = id;
        this.uniqueId = uniqueId;
        this.nickname = nick;
        this.seat = seat;
        NewRound();
    }

    public int Id {
        get { return id; }
    }

    public string UniqueId
    {
        get { return uniqueId; }
    }

    public string Nickname
    {
        get { return nickname; }
    }

    public void SetNickName(string nick) {
        nickname = nick;
    }

    public void NewRound() {
        blind = true;
        packed = false;
        hand.Clear();
    }

    public void SetHand(int c1,int c2,int c3) {
        // Known cards clear blind, which lets PlayerSpot.SetCards turn the hand face-up.
        blind = false;
        hand.Set(c1, c2, c3);
        Debug.Log(hand.ToString());
    }
}
