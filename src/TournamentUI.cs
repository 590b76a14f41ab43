/*
 * Lets the player choose a tournament tier and join a room for it. Picking a tier updates the
 * buy-in, entry fee and prize texts, and enables Join only if coins cover buy-in plus fee. Joining
 * first polls the Tournament room list filtered by fee and keeps rooms whose Tournament_Entry_Fee
 * matches. It joins the first of these below Constants.MAX_PLAYERS, or else creates a room
 * carrying the fee and joins it. On success the connection, fee and buy-in go into Tournament and
 * the Tournament level loads after a fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;

public class TournamentUI : MonoBehaviour
{
	public GameObject manager;
	public PopUp popUp;
    public PopUp tournamentInfoPopUp;
	public UnityEngine.UI.Button joinButton;
    public GameObject uiOverlay;
    public FadeEffect fadeEffect;
    public Text buyIn;
    public Text entryFee;
    public Text winningAmount;

	bool receivedListing;
	bool searching;
	bool joining;
	/// <summary>
	/// Entry fees for tier indexes 0 to 3. The buy-in is five times the fee, and the winning amount
	/// is five times the buy-in.
	/// </summary>
	int[] tournamentEntryFee = { 500, 5000, 10000, 25000};
	List<RoomInfo> availableRooms = new List<RoomInfo>();
	Dictionary<string, string> joinData = new Dictionary<string, string>();
	Dictionary<string, string> searchCriteria = new Dictionary<string, string>();
    int selectedRoomFee;
    int selectedBuyIn;

    void Awake()
    {
        // Starts on tier 0, so the texts, fee and join button state are set before the first
        // press.
        OnTournamentTypeChange(0);
        selectedRoomFee = tournamentEntryFee[0];
    }

	public void BtnJoinTournamentRoom()
	{
        // Presses are ignored while a list request or a join is still pending.
        if (!searching && !joining)
        {
    		// After the first listing the cached rooms are reused and the list isn't polled again
    		// until the tier changes.
    		if (receivedListing)
    		{
    			JoinCreateGame();
    		}
    		else
    		{
    			searchCriteria.Clear();
    			searchCriteria.Add("Tournament_Entry_Fee", "" + selectedRoomFee);
    			RoomManager.PollRoomList(this, Constants.client, "Tournament", searchCriteria, OnRoomsListed, OnRoomListFailed);
    			searching = true;
    		}
            // The overlay blocks input until a failure callback hides it or the level changes.
            uiOverlay.SetActive(true);
        }
	}

    public void BtnShowTournamentInfo()
    {
        tournamentInfoPopUp.OpenPanel();
    }

    public void BtnHideTournamentInfo()
    {
        tournamentInfoPopUp.ClosePanel();
    }

    public void BtnShowTournamentSelectionWindow()
    {
        popUp.OpenPanel();
    }

    public void BtnHideTournamentSelectionWindow()
    {
        popUp.ClosePanel();
    }

    public void OnTournamentTypeChange(int index)
    {
        SetTournamentDetails(index);
        receivedListing = false;

        // For example, tier 1 has fee 5000 and buy-in 25000, so at least 30000 coins are needed.
        int buyInAmount = tournamentEntryFee[index] * 5;
        int minAmount = buyInAmount + tournamentEntryFee[index];

        if (PlayerProfile.Coins < minAmount)
        {
            joinButton.interactable = false;
        }
        else
        {
            joinButton.interactable = true;
        }
    }

	void JoinCreateGame()
	{
		searching = false;
		joining = false;
		joinData.Clear();
		joinData.Add("nickname", PlayerProfile.UniqueId);
		Tournament.joinData = joinData;
		for (int i = 0; i < availableRooms.Count; i++)
		{
			// Takes the first listed room with a free seat, in the order the server returned them.
			if (availableRooms[i].OnlineUsers < Constants.MAX_PLAYERS)
			{
				Game.roomId = availableRooms[i].Id;
				Game.roomType = availableRooms[i].RoomType;
				RoomManager.JoinRoom(Constants.client, availableRooms[i].Id, joinData, OnRoomJoinSuccess, OnRoomJoinFailed);
				joining = true;
				break;
			}
		}

		// No room had space, so a new Tournament room is created with the fee in its data.
		// OnRoomCreated then joins it with the same joinData.
		if (!joining)
		{
			Dictionary<string , string>roomData = new Dictionary<string, string>();
			roomData.Add("Tournament_Entry_Fee", "" + selectedRoomFee);
			RoomManager.CreateRoom(Constants.client, null, "Tournament", true, roomData, OnRoomCreated, OnRoomCreationFailed);
			joining = true;
		}
	}



    void OnRoomsListed(RoomInfo[] roomInfos)
    {
        // if we receive response from room listing but we have move from main menu to other scene.
        if (Application.loadedLevelName == "MainMenu")
        {
    		receivedListing = true;
            availableRooms.Clear();

            foreach (var r in roomInfos)
            {
                var temp = 0;
                // A fee that fails to parse becomes 0, which matches no tier.
                int.TryParse(r.RoomData["Tournament_Entry_Fee"], out temp);
                if (temp == selectedRoomFee)
                {
                    availableRooms.Add(r);
                }
            }

            // The listing starts a join only while a search is pending; JoinCreateGame clears
            // searching.
            if (searching)
            {
                JoinCreateGame();
            }
        }
    }

    void OnRoomListFailed(PlayerIOError playerIOError)
    {
        uiOverlay.SetActive(false);
        searching = false;
    }

	void OnRoomCreated(string roomId)
	{
		Tournament.roomId = roomId;
		Tournament.roomType = "Tournament";
		RoomManager.JoinRoom(Constants.client, roomId, joinData, OnRoomJoinSuccess, OnRoomJoinFailed);
	}

	void OnRoomCreationFailed(PlayerIOError playerIOError)
	{
        uiOverlay.SetActive(false);
        joining = false;
	}

    void OnRoomJoinSuccess(Connection connection)
    {
        BtnHideTournamentInfo();
        BtnHideTournamentSelectionWindow();
        fadeEffect.FadeIn(() =>
        {
    		Tournament.gameConnection = connection;
            // Fee and buy-in are read when the fade finishes, so they hold whichever tier is
            // selected at that moment.
            Tournament.tournamentEntryFee = selectedRoomFee;
            Tournament.tournamentBuyInAmount = selectedBuyIn;
    		LevelManager.LoadLevel("Tournament");
        }, null, 0.8f);
    }

    void OnRoomJoinFailed (PlayerIOError playerIOError)
    {
        uiOverlay.SetActive(false);
        joining = false;
    }

    void SetTournamentDetails(int index)
    {
        var buyInValue = tournamentEntryFee[index] * 5;
        var winningAmountValue = buyInValue * 5;

        buyIn.text = "Buy In\n" + Constants.CurrencyString(buyInValue);
        entryFee.text = "Entry Fee\n" + Constants.CurrencyString(tournamentEntryFee[index]);
        winningAmount.text = "Winning Amount\n" + Constants.CurrencyString(winningAmountValue);

        // Later searches, joins and room data use these two fields.
        selectedRoomFee = tournamentEntryFee[index];
        selectedBuyIn = buyInValue;
    }
}
