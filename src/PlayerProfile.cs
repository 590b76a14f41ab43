/*
 * Keeps the local player's profile in static members shared by all scenes. Most data setters store
 * the value in a private field and also write it through PlayerPrefsManager, while their getters
 * return only the field. Guest login, guest id, avatar index and guest password read and write
 * PlayerPrefsManager directly, and coinsChange, privateRoomId, reward and RewardRecieved live only
 * in memory. The identity returned depends on the Facebook login state at the moment of each read.
 */
using UnityEngine;

public class PlayerProfile {

    public static int userId = -1;
    /// <summary>
    /// Signed coin change from the last match; MainMenu shows its absolute value after a match
    /// scene.
    /// </summary>
    public static int coinsChange = 0;

    public static Texture2D profileTexture2D;

    public static string privateRoomId = string.Empty;
    public static string reward = string.Empty;

    private static int coins;
    private static int bestWonAmount;
    private static string bestHand = string.Empty;
    private static int handPlayed;
    private static int handWon;

    private static int exp;

    private static string nickName;

    private static bool rewardRecieved = false;

    /// <summary>
    /// returns unique id for accordingly for guest and facebook
    /// </summary>
    public static string UniqueId
    {
        // A Facebook user gets "fb" prefixed to FB.UserId, e.g. "fb123"; others get the stored
        // guest id. PlayerSpot relies on this two-character prefix when it strips it off.
        get { return FB.IsLoggedIn ? "fb" + FB.UserId : GuestId; }
    }

    #region SETTERS_AND_GETTERS

    public static int Coins
    {
        get { return coins; }
        set
        {
            coins = value;
            PlayerPrefsManager.SetCoins(value);
        }
    }

    public static string BestHand{
        get { return bestHand; }
        set
        {
            bestHand = value;
            PlayerPrefsManager.SetBestHand(value);
        }
    }

    public static int BestWonAmount
    {
        get { return bestWonAmount; }
        set
        {
            bestWonAmount = value;
            PlayerPrefsManager.SetBestWonAmount(value);
        }
    }

     public static int HandPlayed
    {
        get { return handPlayed; }
        set
        {
            handPlayed = value;
            PlayerPrefsManager.SetHandPlayed(value);
        }
    }

     public static int HandWon
    {
        get { return handWon; }
        set
        {
            handWon = value;
            PlayerPrefsManager.SetHandWon(value);
        }
    }

     public static int Exp{
         get
         {
             return exp;
         }

         set
         {
             exp = value;
             PlayerPrefsManager.SetExp(value);
         }
     }

     public static int Level
     {
         get
         {
             // Level is the base-2 logarithm of exp + 2, truncated: exp 0 gives log2(2) = 1, exp 5
             // gives log2(7) ≈ 2.81 so level 2, and exp 6 gives log2(8) = 3.
             return (int)System.Math.Log2(exp + 2);
         }
     }

    public static bool IsGuest
    {
        get { return !FB.IsLoggedIn; }
    }

    public static bool AnyGuestAccountFound
    {
        get { return PlayerPrefsManager.GetGuestLogin(); }
        set { PlayerPrefsManager.SetGuestLogin(value); }
    }

    public static string GuestId
    {
        get { return PlayerPrefsManager.GetGuestId(); }
        set { PlayerPrefsManager.SetGuestId(value); }
    }

    public static string Nickname
    {
        get { return nickName; }
        set
        {
            nickName = value;
            PlayerPrefsManager.SetNickname(value);
        }
    }

    public static int AvatarIndex{
         get { return PlayerPrefsManager.GetAvatarIndex(); }
        set { PlayerPrefsManager.SetAvatarIndex(value); }
    }

    public static string GuestAccountPassword
    {
        get { return PlayerPrefsManager.GetGuestPassword(); }
        set { PlayerPrefsManager.SetGuestPassword(value); }
    }

    public static bool RewardRecieved
    {
        get
        {
            return rewardRecieved;
        }
        set
        {
            rewardRecieved = value;
        }
    }

    #endregion

}
