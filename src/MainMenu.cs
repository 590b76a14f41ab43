/*
 * Runs the main menu: it fills the bottom panel from the static PlayerProfile, fades into other
 * scenes through LevelManager, and starts matchmaking. Matchmaking is a chain of callbacks:
 * PollRoomList requests the room list, OnRoomsListed caches it, JoinCreateGame joins a random
 * listed room or else creates one, and a successful join fades into the Game scene. The searching
 * and joining flags block a second request while one is pending, and uiOverlay stays up until a
 * failure callback hides it or the scene changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
    public Sprite[] cards;
    public FadeEffect fadeEffect;

    public TeenPattiUI.MessageBox msgBox;

    public Text timerLable;

    public GameObject uiOverlay;

    /// <summary>
    /// True while a create or join request is pending; cleared by JoinCreateGame and by both
    /// failure callbacks.
    /// </summary>
    private bool joining;
    /// <summary>
    /// True while a list request is pending; OnRoomsListed only goes on to join while it is still
    /// set.
    /// </summary>
    private bool searching;
    private bool receivedListing;
    private string selectedRoomType;
    private int roomJoinFailedAttempt;
    private int joinedRoomIndex;
    private Dictionary<string, string> joinData = new Dictionary<string, string>();
    static PlayerIOClient.RoomInfo[] rooms = null;

	// Use this for initialization
	void Awake () {
	    fadeEffect.FadeOut(null,1f);

        if(PlayerProfile.IsGuest) {
            EnableFacebookButton();
        }

        GameObject.Find("Canvas/BottomPanel/CoinDetails/Coin").GetComponent<Text>().text = Constants.CurrencyString(PlayerProfile.Coins);

    }


	void OnLevelWasLoaded(int levelIndex) {
        // Coming back from Leaderboard or Settings skips the refresh; after any other scene,
        // components on this GameObject are asked by message name to update player data.
        if(LevelManager.PreviousLevelName != "Leaderboard" && LevelManager.PreviousLevelName != "Settings") {
            SendMessage("UpdatePlayerData");
        }
        
	}

    void OnBackButtonPressed()
    {

        fadeEffect.FadeIn(() => {
            LevelManager.LoadLevel("Authentication");
        }, null, 0.8f);

    }

    void DisplayTimer() {

    }

    void SetPlayerDetails()
    {
       
        GameObject.Find("Canvas/BottomPanel/BasicDetails/ProfilePic").GetComponent<Image>().sprite =
            WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100f);

        GameObject.Find("Canvas/BottomPanel/BasicDetails/Name").GetComponent<Text>().text = PlayerProfile.Nickname+string.Empty;

        GameObject.Find("Canvas/BottomPanel/BasicDetails/LevelLabel").GetComponent<Text>().text = "Level - "+PlayerProfile.Level;

        GameObject.Find("Canvas/BottomPanel/CoinDetails/Coin").GetComponent<SmoothText>().TweenAmount(PlayerProfile.Coins, 1f);

        GameObject.Find("Canvas/BottomPanel/GameDetails/HandPanel/HandPlayed").GetComponent<Text>().text = "Hand Played : "+PlayerProfile.HandPlayed;
        GameObject.Find("Canvas/BottomPanel/GameDetails/HandPanel/HandWon").GetComponent<Text>().text = "Hand Won : "+PlayerProfile.HandWon;

        GameObject.Find("Canvas/BottomPanel/GameDetails/AmountPanel/BestWonAmount").GetComponent<Text>().text = Constants.CurrencyString(PlayerProfile.BestWonAmount);

        Transform best = GameObject.Find("Canvas/BottomPanel/GameDetails/BestHand/CardPanel").transform;

        // An empty BestHand shows sprite 52 in all three slots; otherwise it is read as three
        // colon-separated indices into cards, so "12:25:51" shows cards[12], cards[25] and
        // cards[51].
        if(PlayerProfile.BestHand == string.Empty) {
           best.GetChild(0).GetComponent<Image>().sprite = cards[52];
           best.GetChild(1).GetComponent<Image>().sprite = cards[52];
           best.GetChild(2).GetComponent<Image>().sprite = cards[52];
        }
        else {
            string[] tempCards = PlayerProfile.BestHand.Split(':');
            best.GetChild(0).GetComponent<Image>().sprite = cards[int.Parse(tempCards[0])];
            best.GetChild(1).GetComponent<Image>().sprite = cards[int.Parse(tempCards[1])];
            best.GetChild(2).GetComponent<Image>().sprite = cards[int.Parse(tempCards[2])];
        }

        // The last-match message is shown only after returning from Game, PrivateRoom or
        // Tournament, with a nonzero coin change and Lobby.dataUpdated set; the amount is printed
        // unsigned.
        if(PlayerProfile.coinsChange != 0 && Lobby.dataUpdated) {

            if(LevelManager.PreviousLevelName == "Game" || LevelManager.PreviousLevelName == "PrivateRoom" || LevelManager.PreviousLevelName == "Tournament") {
                string result = PlayerProfile.coinsChange > 0 ? "lost" : "earn";
                string msg = string.Format("You {0} {1} in your last match.", result, Constants.CurrencyString(Mathf.Abs(PlayerProfile.coinsChange)));
                
                msgBox.Show(msg, null, TeenPattiUI.MessageBoxType.NONE, true);
            }

        }

    }

    void EnableFacebookButton()
    {

        GameObject buttonPanel = GameObject.Find("Canvas/BottomPanel/Button Panel");
        buttonPanel.transform.GetChild(1).gameObject.SetActive(true);

    }

    void BtnBack()
    {

        OnBackButtonPressed();
    }

    void BtnFindGame()
    {

        selectedRoomType = "GameRoom";
        PollRoomList(selectedRoomType);
    }

    void BtnFindNoLimitGame()
    {
        selectedRoomType = "NoLimitGameRoom";

        if (PlayerProfile.Coins < Constants.MINIMUM_COINS_REQUIRED) {
            msgBox.Show("You don't have enough money to play.", null, TeenPattiUI.MessageBoxType.NONE, true);
            return;
        }

        PollRoomList(selectedRoomType);
    }

    void BtnLeaderboard()
    {

        fadeEffect.FadeIn(() => {
            LevelManager.LoadLevel("Leaderboard");
        }, null, 0.8f);

    }

    void BtnStore()
    {

        fadeEffect.FadeIn(() => {
            LevelManager.LoadLevel("Store");
        }, null, 0.8f);

    }

    public void BtnSettings()
    {

        fadeEffect.FadeIn(() => {
            LevelManager.LoadLevel("Settings");
        }, null, 0.8f);
    }

    public void BtnDailyReward() {
        DailyReward._instance.ToggelRewardWindow();
    }

    /// <summary>
    /// Ignored while a search or join is pending. With a listing already received it goes straight
    /// to joining; otherwise it sends a list request answered by OnRoomsListed or OnRoomListFailed.
    /// The overlay is shown in both cases.
    /// </summary>
    void PollRoomList(string roomType)
    {
        if (!searching && !joining)
        {
            if (receivedListing)
            {
                JoinCreateGame(roomType);
            }
            else
            {
                RoomManager.PollRoomList(
                    this, Constants.client, roomType, null,
                    OnRoomsListed, OnRoomListFailed);
                searching = true;
            }

            uiOverlay.SetActive(true);
        }
    }

    /// <summary>
    /// Needs rooms to be non-null. Integer Random.Range excludes its upper bound, so 4 rooms give a
    /// start index of 0 to 3. If JoinListedRoom started no join, because the list is empty or the
    /// picked room is full, a room of selectedRoomType is created and OnRoomCreated joins it.
    /// </summary>
    void JoinCreateGame(string roomType)
    {
        searching = false;
        joining = false;
        roomJoinFailedAttempt = 0;
        joinedRoomIndex = UnityEngine.Random.Range(0, rooms.Length);

        joinData.Clear();
        joinData.Add("nickname", PlayerProfile.UniqueId);

        JoinListedRoom();

        if (!joining)
        {
            RoomManager.CreateRoom(
                Constants.client, null, selectedRoomType, true, null,
                OnRoomCreated, OnRoomCreationFailed);
            joining = true;
        }
        
    }

    void JoinListedRoom()
    {
        if (rooms.Length == 0) return;

        // Only the picked room is tried; if it is full, joining stays false and the caller creates
        // a room.
        if (rooms[joinedRoomIndex].OnlineUsers < Constants.MAX_PLAYERS)
        {
            Game.joinData = joinData;
            Game.roomId = rooms[joinedRoomIndex].Id;
            Game.roomType = rooms[joinedRoomIndex].RoomType;

            RoomManager.JoinRoom(
                Constants.client, rooms[joinedRoomIndex].Id, joinData,
                OnRoomJoinSuccess, OnRoomJoinFail);
            joining = true;
        }
    }

    void OnRoomCreated(string roomId)
    {
        Game.roomId = roomId;
        Game.roomType = selectedRoomType;

        RoomManager.JoinRoom(
                Constants.client, roomId, joinData,
                OnRoomJoinSuccess, OnRoomJoinFail);
    }

    void OnRoomCreationFailed(PlayerIOClient.PlayerIOError playerIoError)
    {
        uiOverlay.SetActive(false);
        joining = false;
    }

    void OnRoomJoinSuccess(PlayerIOClient.Connection connection)
    {
        // The connection is handed to Game only inside the fade callback, just before the Game
        // scene loads.
        this.StopAllCoroutines();
        fadeEffect.FadeIn(() => {
            Game.gameConnection = connection;
            LevelManager.LoadLevel("Game");
        }, null, 0.8f);
    }

    void OnRoomJoinFail(PlayerIOClient.PlayerIOError error)
    {
        Debug.Log("current room was: " + selectedRoomType);
        Debug.Log(error.Message);
        uiOverlay.SetActive(false);
        joining = false;
    }

    void OnRoomsListed(PlayerIOClient.RoomInfo[] roomInfos)
    {
        rooms = roomInfos;

        // The listing is cached regardless, but joining continues only while the menu is still the
        // loaded scene and a search is pending.
        if (Application.loadedLevelName == "MainMenu")
        {
            receivedListing = true;
            if (searching)
                JoinCreateGame(selectedRoomType);
        }
    }

    void OnRoomListFailed(PlayerIOClient.PlayerIOError error)
    {
        uiOverlay.SetActive(false);
        Debug.Log(error.Message);
        searching = false;

        roomJoinFailedAttempt++;

        // The third failure without a JoinCreateGame in between shows the connection message;
        // earlier failures try another room from a previous listing if one exists.
        if (roomJoinFailedAttempt > 2)
        {
            msgBox.Show("Please check your internet connection.", null, TeenPattiUI.MessageBoxType.NONE, false);
        }
        else if (rooms != null && rooms.Length > 0)
        {
            // Moves the index by a random step with wraparound: index 1, 4 rooms and a step of 3
            // give (1 + 3) % 4 = 0; a step of 0 retries the same room.
            joinedRoomIndex = (joinedRoomIndex + UnityEngine.Random.Range(0, rooms.Length)) % rooms.Length;
            JoinListedRoom();    
        }
        
    }

   

}
