/*
 * Holds the shared Player.IO client and game id, database table and room type names, the UI
 * message and chat format strings, and the store item and product ids. It also formats rupee
 * amounts, using Indian digit grouping for long numbers.
 */
using System.Globalization;

public class Constants
{
    /// <summary>
    /// Set by Authentication.OnAuthSuccess; JoinLoginRoom and later room joins go through it.
    /// </summary>
    public static PlayerIOClient.Client client = null;
    public static string gameId = "YOUR_PLAYERIO_GAME_ID";
    public const int MAX_PLAYERS = 5;
    public const string PLAYER_TABLE_NAME = "PlayerObjects";
    public const string FB_TABLE_NAME = "PlayerObjects";
    public const string GUEST_TABLE_NAME = "GuestData";
    public const string LEADERBOARD_TABLE_NAME = "Leaderboard";
    public const int MINIMUM_COINS_REQUIRED = 15000;

    // Room types
    public const string LOGIN_ROOM_TYPE = "LoginRoom";
    public const string NORMAL_ROOM_TYPE = "GameRoom";
    public const string VIP_ROOM_TYPE = "NoLimitGameRoom";
    public const string TOURNAMENT_ROOM_TYPE = "Tournament";
    public const string PRIVATE_ROOM_TYPE = "Private Room";
    public const string PURCHASE_ROOM_TYPE = "PaymentRoom";
    public const string LEADERBOARD_ROOM_TYPE = PlayerIOClient.RoomType.Leaderboard;
    public const string SETTING_ROOM_TYPE = "UpdateRecoredRoom";
    public const string LOBBY_ROOM_TYPE = "LobbyRoom";
    public const string REWARD_ROOM_TYPE = "DailyRewardRoom";
    public const string ACCOUNT_LINK_ROOM_TYPE = "AccountLinkRoom";

    /// <summary>
    /// Group sizes {3, 2} take the first three digits and then pairs: 1234567 formats as 12,34,567.
    /// </summary>
    private static CultureInfo culture = new CultureInfo("en-us", true) { NumberFormat = { NumberGroupSizes = new int[] { 3, 2 } } };

    // Messages
    public const string LOGGIN_MESSAGE = "Logging you in...";
    public const string LOGIN_FAILED_MESSAGE = "Unable to login.";
    public const string UPDATE_GAME_MESSAGE = "Please update your game.";
    public const string COIN_CHANGES_MSGFORMAT = "You {0} {1} in your last match.";
    public const string DAILY_REWARD_MSGFORMAT = "Congratulation\n You Earn {0}";
    public const string NOT_ENOUGH_COIN_MESSAGE = "You don't have enough money to play.";
    public const string INVALID_ROOMID_MESSAGE = "Please enter a valid code.";
    public const string ROOM_FULL_MESSAGE = "Room is full.";
    public const string PURCHASE_CANCELLED_MESSAGE = "Purchased cancelled.";
    public const string PURCHASE_FAILED_MESSAGE = "Purchased failed.";
    public const string PURCHASED_SUCCEED_MESSAGE = "Purchased cancelled.";
    public const string CHNAGES_SAVED_MESSAGE = "Changes saved.";
    public const string ERROR_MESSAGE = "Error while loading scores.\nTry again later.";
    public const string NETWORK_ERROR_MESSAGE = "Please check your internet connection.";
    public const string ROOM_UNAVAILABE_MESSAGE = "Can't connect to server.";
    public const string WAITING_FOR_PLAYER_MESSAGE = "Waiting for players.";
    public const string WAITING_FOR_ROUNDEND_MESSAGE = "Waiting for next round.";
    public const string STARTING_ROUND_MESSAGE = "Starting round...";
    public const string NOT_ENOUGH_PLAYER_MESSAGE = "Not enough players to start round.";
    public const string COLLECTING_BOOTAMOUNT_MESSAGE = "Collecting boot amount.";
    public const string WAITING_RESPONCE_MESSAGE = "Waiting for response.";
    public const string SIDESHOW_REJECT_MESSAGE = "Sideshow request rejected.";
    public const string DRAW_MESSAGE = "Game was drawn!";
    public const string ROOM_CLOSE_MESSAGE = "Room will close in 25 seconds";

    // Chat message format
    public const string LEFT_SEAT_MSGFORMAT = "{0} left the seat.";
    public const string SEEN_CARD_MSGFORMAT = "{0} has seen the cards.";
    public const string PACK_CARD_MSGFORMAT = "{0} packed their cards.";
    public const string SIDESHOW_MSGFORMAT = "{0} sent you a sideshow requested.";
    public const string SIDESHOW_MSGFORMAT_2 = "{0} sent {1} a sideshow requested.";
    public const string SIDESHOW_WIN_MSGFORMAT = "{0} won the sideshow.";
    public const string SHOW_MSGFORMAT = "{0} ask for show.";
    public const string TIMED_OUT_MSGFORMAT = "{0} timed out.";
    public const string WON_MSGFORMAT = "{0} won the pot. {1}";
    public const string TOURNAMENT_WON_MSGFORMAT = "{0} won the tournament.";

    public const string _1LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_0_99";
    public const string _2LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_1_99";
    public const string _5LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_2_99";
    public const string _10LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_3_99";
    public const string _20LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_4_99";
    public const string _50LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_5_99";

    public const string _1LAKH_COIN_PACK_PRODUCT_ID = "coins100000";
    public const string _2LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_1_99";
    public const string _5LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_2_99";
    public const string _10LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_3_99";
    public const string _20LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_4_99";
    public const string _50LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_5_99";

    /// <summary>
    /// Lists five item ids, from the 1 lakh pack to the 20 lakh pack.
    /// </summary>
    public static string[] _ItemIds = new string[] {
            _1LAKH_COIN_PACK_ITEM_ID, _2LAKH_COIN_PACK_ITEM_ID, _5LAKH_COIN_PACK_ITEM_ID,
            _10LAKH_COIN_PACK_ITEM_ID, _20LAKH_COIN_PACK_ITEM_ID
        };

    /// <summary>
    /// Picks the format by the length of the plain string. Fewer than four characters stay as they
    /// are, so 999 gives ₹999. Four characters use "0,000", so 5000 gives ₹5,000. Longer amounts
    /// use Indian grouping, so 150000 gives ₹1,50,000.
    /// </summary>
    public static string CurrencyString(int currency)
    {
        string str = currency + string.Empty;
        if (str.Length < 4)
        {
            return "₹" + str;
        }
        if (str.Length == 4)
        {
            return ("₹" + string.Format("{0:0,000}", currency));
        }
        return "₹" + currency.ToString("N0", culture);
    }

    /// <summary>
    /// The length check counts every character of the default string, including any decimal point;
    /// the "N0" branch rounds to a whole number.
    /// </summary>
    public static string CurrencyString(double currency)
    {
        string str = currency + string.Empty;
        if (str.Length < 4)
        {
            return "₹" + str;
        }
        if (str.Length == 4)
        {
            return ("₹" + string.Format("{0:0,000}", currency));
        }
        return "₹" + currency.ToString("N0", culture);
    }
}
