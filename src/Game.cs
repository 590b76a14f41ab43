/*
 * Runs the client side of a multiplayer Teen Patti table over a PlayerIO connection. Server
 * messages arrive in OnMessage, which dispatches them by type to handlers. These handlers update
 * the players dictionary, the ordered activePlayers list, currentTurn, the stake and the pot, then
 * drive the seat objects through SendMessage. Button handlers send the local player's moves to the
 * server, and most act only when activePlayers[currentTurn] is selfId. Server seat numbers are
 * rotated by avgSeatRotation so the local player appears at the middle seat. Awake needs
 * gameConnection set beforehand, and room switching relies on switchingRoom to stop a disconnect
 * from returning to the main menu.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;
using TeenPattiUI;

/// <summary>
/// Keeps the live instance in _instance, which backs the static sprite accessors and is cleared on
/// disconnect.
/// </summary>
public class Game : MonoBehaviour
{
	/// <summary>
	/// GameStatus casts the server's integer straight to this enum, so member order must match the
	/// server's numbering: 0 WAITING, 1 PLAYING, 2 STARTING, 3 ENDING.
	/// </summary>
	public enum TableState
	{
		WAITING,
		PLAYING,
		STARTING,
		ENDING
	}

	private const int START_WAIT_TIME = 10000;
	private const int MOVE_TIME_LIMIT = 15000;

	/// <summary>
	/// View index where the local player's seat is drawn once avgSeatRotation is applied.
	/// </summary>
	private const int MIDDLE_SEAT_NUMBER = 3;
	public const int MAX_SEAT = 5;
	
	/// <summary>
	/// Offset added to a server seat index, modulo MAX_SEAT, to get the on-screen seat. Example:
	/// the local player at server seat 1 gives rotation 2, so server seat 4 is drawn at (4+2)%5 =
	/// 1. Being static, it outlives this component across scene loads.
	/// </summary>
	public static int avgSeatRotation;
	
	/// <summary>
	/// Must be assigned before the Game scene loads, since Awake subscribes to it and sends on it
	/// at once. OnRoomJoinSuccess replaces it when switching rooms.
	/// </summary>
	public static Connection gameConnection;
	public static Client client;
	public static string roomId;
	public static string roomType;
	/// <summary>
	/// Passed unchanged to RoomManager.JoinRoom when switching to another room.
	/// </summary>
	public static Dictionary<string , string> joinData;
	public static bool isCreater;
	
	private static Game _instance = null;

	/// <summary>
	/// These accessors return null before Awake runs and after OnDisconnect clears _instance.
	/// </summary>
	public static Sprite[] CardSprites { get { return (_instance)?_instance.cards:null; } }
	public static Sprite CardBackSprite { get { return (_instance)?_instance.cardBack:null; } }
	/// <summary>
	/// Positive values tween the pot text over 0.5 s, and zero or less snaps it to 0. Assign
	/// through this property rather than curPot so the display stays in step.
	/// </summary>
	private int CurPot {
		get {
			return curPot;
		}
		set {
			curPot = value;
			if (value > 0) {
				currentPotSmoothText.TweenAmount(curPot , 0.5f);
			}
			else{
				currentPotSmoothText.SetAmount(0);
			}
		}
	}

	/// <summary>
	/// Keyed by server player id. Player.seat holds the rotated on-screen seat index, or -1 when
	/// the player is not seated.
	/// </summary>
	protected Dictionary<string , Player> players = new Dictionary<string , Player> ();
	/// <summary>
	/// Ids of players in the current round, in the server's turn order; currentTurn indexes into
	/// this list. Any removal must adjust currentTurn so it still points at the right player.
	/// </summary>
	private List<string> activePlayers = new List<string> ();
	private TableState curState;

	/// <summary>
	/// Empty until Welcome names the local player.
	/// </summary>
	private string selfId = string.Empty;
	/// <summary>
	/// The two parties of a pending sideshow. Sideshow sets them, and they are cleared on accept,
	/// on reject, or when either party leaves the seat.
	/// </summary>
	private string sideShowTo = string.Empty;
	private string sideShowFrom = string.Empty;

	/// <summary>
	/// Defaults that Welcome and RoundStarted overwrite. A maxPot of 0 means there is no pot cap,
	/// both in Chaal's turn logic and in the Welcome display.
	/// </summary>
	private int maxPot = 32768;
	private int curStake = 4;
	private int maxStake = 1024;
	private int bootAmount = 4;

	public Sprite[] cards;
	public Sprite cardBack;
	
	public GameObject[] seats;
	public GameObject btnSideshow;
	public GameObject btnShow;
	public GameObject betManager;
	public GameObject btnChaal;
	public GameObject btnPack;
	public GameObject btnSeeCards;
	public GameObject btnInvite;
	public GameObject uiPanel;
	public GameObject sideshowResponse;
	public GameObject tokenStack;

	public FadeEffect fadeEffect;
	public WinnerPanel winnerPanel;
	public MessageBox msgBox;
	public Animator exitPanelAnimController;
	public CardAnimations cardAnimation;
	public SmoothText currentPotSmoothText;
	public Text fixedText;
	public InputField chatBox;
	public Countdown timer;
	public PopUp tableDetailsPopUp;
	
	private int curPot;
	private int currentTurn;
	
	/// <summary>
	/// Set by BtnRaise and BtnCall, reset to false in MyTurn, and sent to the server with Chaal.
	/// </summary>
	private bool raised;
	private bool isExitPanelOpen;
	private bool searchingRoom;
	private bool tableDetailsShown;
    /// <summary>
    /// Static, so it survives the scene reload of a room switch. While it is true, OnDisconnect
    /// does not go back to the main menu.
    /// </summary>
    private static bool switchingRoom;
	
	private void Awake()
	{
		// Seeds BetManager with the default cap; Welcome replaces it with the server's value.
		BetManager.maxStake = maxStake;

		_instance = this;
		client  = Constants.client;
		
		fadeEffect.FadeOut ();
		
		// Both handlers are attached before "Ready" is sent, so the server's replies are
		// dispatched to OnMessage.
		gameConnection.AddOnDisconnect (this.OnDisconnect);
		gameConnection.AddOnMessage (this.OnMessage);
		
		gameConnection.Send ("Ready", PlayerProfile.UniqueId);

		isExitPanelOpen = false;
	}

	private void Start()
	{
		PlayerSpot.cardBackSprite = CardBackSprite;
		PlayerSpot.cardSprites = CardSprites;
		
		if(isCreater && LevelManager.CurrentLevelName == "PrivateRoom") {
		
			btnInvite.SetActive(true);
			btnInvite.transform.GetChild(1).GetComponent<Text>().text = roomId;
			GameObject.Find("Canvas/InviteDetails").GetComponent<PopUp>().OpenPanel(true);
		}
	}

	private void OnDestroy()
	{
		// Detaches this instance so a destroyed Game no longer handles messages on a connection
		// that the next scene may still use.
		gameConnection.OnMessage -= OnMessage;
	}

	private void OnApplicationQuit()
	{
		gameConnection.Disconnect ();
	}

	private void BtnTakeSeat(string seat)
	{
		int seatIndex = -1;
		if (!int.TryParse (seat, out seatIndex)) {
			Debug.LogError ("Seat number is not int : " + seat);
		}

		// Maps the clicked seat into a server seat index using the current view rotation. Example:
		// avgSeatRotation 4, clicked seat 2 gives (2-4)%5 = -2, wrapped to 3. C# % keeps the sign
		// of the left operand, so negatives must be wrapped by hand.
		int myIndex = (seatIndex - avgSeatRotation) % MAX_SEAT;
		// The old rotation is kept so UpdatePlayerSit can move the other seated players from their
		// old view seats.
		int oldAvgSeatRotation = avgSeatRotation;
		myIndex = myIndex < 0 ? MAX_SEAT + myIndex : myIndex;
		// Chooses the rotation that puts the picked seat in the middle. myIndex 3 gives 0; myIndex
		// 4 gives -1, which wraps to 4.
		avgSeatRotation = MIDDLE_SEAT_NUMBER - myIndex;
		if(avgSeatRotation < 0)
			avgSeatRotation += MAX_SEAT;
		// The local seat is still -1 here, so TookSeat sends "TakeSeat" and draws the player at
		// (myIndex + rotation) % 5, which is 3 in both examples above.
		TookSeat (selfId, myIndex);
		
		foreach (GameObject s in seats) {
			s.SendMessage("DisableSitButton");
		}
		//update all players seat
		foreach(KeyValuePair<string , Player> p in players) {
			// The local player is already placed and unseated players have no view seat, so both
			// are skipped.
			if( p.Value.UniqueId != selfId && p.Value.seat != -1){
				UpdatePlayerSit(oldAvgSeatRotation , avgSeatRotation , p.Value);
			}
		}
	}

	private void BtnSit()
	{
		// Picks the server seat that the current rotation shows in the middle. Rotation 2 gives
		// seat 1; rotation 4 gives -1, which wraps to 4.
		int seat = (MIDDLE_SEAT_NUMBER - avgSeatRotation) % MAX_SEAT;
		seat = seat < 0 ? MAX_SEAT + seat : seat;
		TookSeat (selfId , seat);
	}

	private void BtnSee()
	{
		if(activePlayers[currentTurn] == selfId) {
			gameConnection.Send ("SeeCards");
			DisableTurnButtons();
		}
	}

	private void BtnRaise()
	{
		if(activePlayers[currentTurn] == selfId) {
		
			raised = true;
			betManager.SendMessage("Raise");
			if (players [selfId].blind) {
				// Raise amounts match Chaal's deductions: with curStake 8, a blind player raises
				// 16 and a seen player raises 32.
				betManager.SendMessage("SetAmount" , curStake * 2 );
			} else {
				betManager.SendMessage("SetAmount" , curStake * 4 );
			}
		}
	}

	private void BtnCall()
	{
		if (activePlayers [currentTurn] == selfId) {
			raised = false;
			betManager.SendMessage ("Call");
			if (players [selfId].blind) {
				// Call amounts with curStake 8: 8 when blind, 16 when seen.
				betManager.SendMessage ("SetAmount" , curStake);
			} else {
				betManager.SendMessage ("SetAmount" , curStake * 2);
			}
		}
	}

	private void BtnChaal()
	{
		if(activePlayers[currentTurn] == selfId) {
			// Only the raised flag goes to the server; the amount follows from the stake and the
			// blind state.
			gameConnection.Send ("Chaal" , raised);
			DisableTurnButtons();
		}
	}

	private void BtnSideshow()
	{
		if(activePlayers[currentTurn] == selfId) {
			gameConnection.Send("Sideshow");
			DisableTurnButtons();
		}
	}

	private void BtnSideshowAccept()
	{
		// A sideshow is sent to the player just before the requester, while the turn stays with
		// the requester. The responder is therefore at currentTurn - 1, wrapping from 0 to the
		// last index: with 3 players and currentTurn 0, that is index 2.
		int prevPlayer = (currentTurn == 0)?activePlayers.Count - 1 : currentTurn - 1;
		if(activePlayers[prevPlayer] == selfId) {
			gameConnection.Send("SideshowAccept");
			sideshowResponse.SetActive(false);
		}
	}

	private void BtnSideshowReject()
	{
		int prevPlayer = (currentTurn == 0)?activePlayers.Count - 1 : currentTurn - 1;
		if(activePlayers[prevPlayer] == selfId) {
			gameConnection.Send("SideshowReject");
			sideshowResponse.SetActive(false);
		}
	}

	private void BtnShow()
	{
		if(activePlayers[currentTurn] == selfId) {
			timer.StopCountdown();
			gameConnection.Send("Show");
			DisableTurnButtons();
		}
	}

	private void BtnPack()
	{
		if(activePlayers[currentTurn] == selfId) {
			gameConnection.Send("Pack");
			DisableTurnButtons();
		}
	}

	private void BtnStandUp()
	{
		// Not gated on the turn, so the seat can be left at any time.
		DisableTurnButtons();
		gameConnection.Send ("LeaveSeat");
	}

	private void BtnLobby()
	{
		msgBox.Show ("Are you sure?", delegate(MessageBoxResult obj) {
			switch (obj) {
			case MessageBoxResult.YES:
					// Disconnecting with switchingRoom false lets OnDisconnect fade back to the
					// main menu.
					gameConnection.Disconnect ();
					break;
			case MessageBoxResult.NO:
					break;
			}
			return;
		}, MessageBoxType.YESNO, true);
	}

	private void BtnChat()
	{
		if (string.IsNullOrEmpty (chatBox.text)) {
			return;
		}
		gameConnection.Send ("Chat" , chatBox.text);
		chatBox.text = string.Empty;
	}
	
	private void BtnBack()
	{
		if (!isExitPanelOpen) {
			exitPanelAnimController.Play("ExitPanelOpen");
			isExitPanelOpen = true;
		} else {
			exitPanelAnimController.Play("ExitPanelClose");
			isExitPanelOpen = false;
		}
	}

	private void BtnSwitch()
	{
        // Set before any disconnect so that leaving the current room does not load the main menu.
        // searchingRoom keeps a second poll from starting while one is running.
        switchingRoom = true;
		uiPanel.SetActive (true);
		if (!searchingRoom) {
            RoomManager.PollRoomList(this, client, roomType, null, OnRoomListed, OnRoomListFailed);
            searchingRoom = true;
		}
	}

	private void BtnInvite()
	{
		Share.CallShare("Teen Patti", "", "join me on Teen PattiGame private table. Room Id: " + roomId);
	}

	
	private void OnMessage(object sender, Message msg)
	{
		//log everything
		Debug.Log (msg);

		// The argument indices in each case follow the server's message layout for that type.
		switch (msg.Type)
		{
		case "UserJoined":
			UserJoined(msg.GetString(0) , msg.GetString(1) , msg.GetInt(2) , msg.GetInt(3));
			break;
		
		case "Welcome":
			Welcome(msg.GetString(0) ,msg.GetString(1) , msg.GetInt(2) , msg.GetInt(3) , msg.GetInt(4) , msg.GetInt(5));
			break;

		case "GameStatus":
			GameStatus(msg);
			break;

		case "TookSeat":
			TookSeat(msg.GetString(0) , msg.GetInt(1));
			break;

		case "SeatTaken":
			SeatTaken();
			break;

		case "LeftSeat":
			LeftSeat(msg.GetString(0));
			break;

		case "UserLeft":
			UserLeft(msg.GetString(0));
			break;

		case "StartingRound":
			StartingRound();
			break;

		case "StopRoundStart":
			StopRoundStart();
			break;

		case "RoundStarted":
			RoundStarted(msg.GetString(0) , msg.GetInt(1) ,msg.GetInt(2) ,msg.GetInt(3));
			break;

		case "Hand":
			Hand(msg.GetInt(0) , msg.GetInt(1) , msg.GetInt(2));
			break;

		case "Seen":
			Seen(msg.GetString(0));
			break;

		case "Chaal":
			Chaal(msg.GetString(0) , msg.GetBoolean(1) , msg.GetInt(2) , msg.GetInt(3));
			break;

		case "Pack":
			Pack(msg.GetString(0));
			break;

		case "Sideshow":
			Sideshow(msg.GetString(0) , msg.GetString(1) , msg.GetInt(2));
			break;

		case "SideshowHand":
			SideshowHand(msg.GetString(0) , msg.GetInt(1) , msg.GetInt(2) , msg.GetInt(3));
			break;

		case "SideshowAccept":
			SideshowAccept(msg.GetString(0) , msg.GetString(1));
			break;

		case "SideshowReject":
			SideshowReject();
			break;

		case "Timeout":
			Timeout(msg.GetString(0) , msg.GetString(1));
			break;

		case "Won":
			// Won and Draw hide any running timer before their handlers run.
			timer.HideAnyActiveTimer();
			Won(msg.GetString(0) , msg);
			break;

		case "Show":
			Show(msg.GetString(0));
			break;

		case "MaxPot":
			MaxPot();
			break;

		case "Draw":
		timer.HideAnyActiveTimer();
			Draw(msg.GetString(0), msg.GetString(1));
			break;

		case "Chat":
			ChatReceived(msg.GetString(0) , msg.GetString(1));
			break;

		case "NotEnoughMoney":
			NotEnoughMoney();
			break;

		case "CantStartRound":
			CantStartRound();
			break;

		default :
			Debug.Log("Unhandled message : " + msg.Type);
			break;
		}
		
	}

	private void OnDisconnect(object sender , string reason)
	{
        // Clearing _instance makes the static sprite getters return null, and stopping coroutines
        // ends any pending HideAfterSideshow.
        _instance = null;
        StopAllCoroutines();
        if (!switchingRoom) {

            fadeEffect.FadeIn(delegate() {
                LevelManager.LoadLevel("MainMenu");
            }, null, 0.8f);
        }
	}

	private void UserJoined(string pId , string nick , int money , int seat)
	{
		Player p = new Player (-1, nick);
		// Dictionary.Add throws if the id is already present.
		players.Add (pId, p);
		SetMoney (p, money);
		// A seat of -1 means the user joined without sitting; otherwise the server seat is mapped
		// through TookSeat.
		if (seat != -1)
			TookSeat (pId, seat);
	}
	
	private void Welcome(string pId , string nick , int money , int stakeMax , int potMax , int seat)
	{
		// Registers the local player and takes the table limits from the server.
		Player p = new Player (-1, nick, PlayerProfile.Nickname,-1);
		players.Add (pId, p);
		
		selfId = pId;

		
		SetMoney (p , money);
		
		maxPot = potMax;
		maxStake = stakeMax;

		BetManager.maxStake = stakeMax;
		
		// When maxPot is 0 the pot line is left out and only the stake cap is shown.
		if (maxPot > 0) {
			fixedText.text = "Maximum Pot\n " + Constants.CurrencyString (maxPot) + "\n";
		} else {
			fixedText.text = string.Empty;
		}
		
		fixedText.text += "Maximum Stake\n" + Constants.CurrencyString(maxStake);
		
		// Puts the local seat in the middle. Seat 1 gives rotation 2, and seat 4 gives -1, which
		// wraps to 4. A seat of -1 gives 4.
		avgSeatRotation = MIDDLE_SEAT_NUMBER - seat;
		if(avgSeatRotation < 0)
			avgSeatRotation += MAX_SEAT;
	}

	private void GameStatus(Message msg)
	{
		string playerData = msg.GetString (0);
		int state = msg.GetInt(1);
		curState = (TableState)state;
		
		//playerId:nick:seat:money,
		string[] players = playerData.Split (',');
		for (int i = 0 ; i < players.Length ; i ++) {
			if (!string.IsNullOrEmpty (players [i])) {
				string[] data = players [i].Split (':');
				string playerId = data [0];
				Debug.LogWarning ("Adding player: " + playerId);
				int seat , money;
				// Entries whose seat or money does not parse are skipped. Players already in the
				// dictionary are reused rather than added again.
				if( int.TryParse(data[2] , out seat ) && int.TryParse(data[3] , out money) )
				{
					Player p;
					if(!this.players.ContainsKey(playerId)){
						p = new Player(-1 , data[1] , seat);
						this.players.Add(playerId , p);
					}else{
						p = this.players[playerId];
					}
					
					if(seat != -1)
						TookSeat(playerId , seat);
					
					SetMoney(p , money);
				}
			}
		}
		
		// Fields 2 to 5 are read only for a table already in play: 2 is the turn index, 3 the
		// comma-separated ids in play, 4 the stake and 5 the pot. The local player is not in that
		// round.
		if (curState == TableState.PLAYING) {
			currentTurn = msg.GetInt(2);
			curStake = msg.GetInt(4);
			CurPot = msg.GetInt(5);
			
			string[] playingPlayer = msg.GetString (3).Split (',');
			activePlayers.Clear ();
			for (int i = 0; i < playingPlayer.Length; i ++) {
				string p = playingPlayer [i];
				activePlayers.Add (p);
			}
			GameMessageManager._instance.DisplayMessage("Waiting for next round.", false,2);
		}
	}

	private void TookSeat(string pId , int seat)
	{
		// Sends "TakeSeat" only for the local player's own click, while its seat is still -1. A
		// later server echo for the same player does not send it again.
		if(pId == selfId && players[selfId].seat == -1) {
			gameConnection.Send("TakeSeat" , seat);
		}
		
		// Converts a server seat to a view seat. With rotation 2, server seat 4 is drawn at
		// (4+2)%5 = 1.
		int mySeat = (seat + avgSeatRotation) % MAX_SEAT;
		players [pId].seat = mySeat;

		seats [mySeat].SendMessage ("TookSeat", players [pId]);
	}

	private void SeatTaken()
	{
		foreach (GameObject s in seats) {
			s.SendMessage("EnableSit");
		}
	}
	
	private void LeftSeat(string pId)
	{
		if (players.ContainsKey (pId)) {
			int seat = players[pId].seat;
			
			seats[seat].SendMessage("LeftSeat");
			players[pId].seat = -1;
			
			if(curState == TableState.PLAYING) {
				// The current player is captured before removal so the code can tell afterwards
				// whether the leaver held the turn.
				string curPlayer = activePlayers[currentTurn];
				int index = activePlayers.IndexOf(pId);
				
				if(index != -1) {
					// A leaver before the turn shifts later players down, so currentTurn is
					// decremented to keep the same player. Example: [A,B,C] with turn 2 (C); when
					// B leaves, the turn becomes 1 and still points at C. A leaver at the turn
					// leaves currentTurn pointing at the next player.
					if(currentTurn > index){
						currentTurn--;
					}
					activePlayers.RemoveAt(index);
					
					if (currentTurn >= activePlayers.Count) {
						currentTurn = 0;
					}
                    
					
					// With fewer than two players left no turn is timed. Otherwise a pending
					// sideshow involving the leaver is cancelled, or, if the leaver held the turn,
					// a new 15-second turn starts for the next player.
					if(activePlayers.Count < 2) {
						
						timer.StopCountdown();
						
						if(curPlayer == selfId) {
							DisableTurnButtons();
						}
					}
					else if(sideShowFrom == pId || sideShowTo == pId) {
						if(sideShowTo == selfId) {
							sideshowResponse.SetActive(false);
						}
						
						sideShowFrom = string.Empty;
						sideShowTo = string.Empty;
						timer.StopCountdown();
					}
					else if(pId == curPlayer) {
						timer.StopCountdown();
						
						timer.CountDownFrom(15, players[activePlayers[currentTurn]].seat);
						if(activePlayers[currentTurn] == selfId) {
							MyTurn();
						}
					}
				}
			}

			// The message choice uses the count of active players even when no round is in play.
			if(activePlayers.Count < 2) {
				GameMessageManager._instance.ShowDualMessage(String.Format("{0} left the seat.", players[pId].Nickname), "Waiting for players.", false);
			} else {
				GameMessageManager._instance.DisplayMessage(String.Format("{0} left the seat.", players[pId].Nickname), true);
			}
		}
	}

	private void UserLeft(string pId)
	{
		// Only drops the dictionary entry; seat display changes come through LeftSeat.
		players.Remove (pId);
	}

	private void StartingRound()
	{
		GameMessageManager._instance.DisplayMessage ("Starting round...", false,2);
		curState = TableState.STARTING;
		// Cleared here because RoundStarted appends the new round's players to this list.
		activePlayers.Clear ();

		timer.CountDownFrom (10);
		
		StartingNewRound ();
		
		// The table details popup opens at most once per Game instance.
		if (!tableDetailsShown) {
			tableDetailsPopUp.OpenPanel(true);
			tableDetailsShown = true;
		}
	}

	private void StopRoundStart()
	{
		GameMessageManager._instance.ShowDualMessage ("Not enough players to start round.", "Waiting for players.", false);
		timer.StopCountdown ();
	}
	
	private void RoundStarted(string playerData , int firstTurn , int curStake , int newPot)
	{
		GameMessageManager._instance.DisplayMessage ("Collecting boot amount.", true,1);
		
		curState = TableState.PLAYING;
		this.curStake = curStake;
		// The boot equals the opening stake, and each listed player pays it through TakeMoney.
		this.bootAmount = this.curStake;
		
		string[] playing = playerData.Split (',');
		
		//add players to the game
		foreach (string p in playing) {
			if(!string.IsNullOrEmpty(p)) {
				activePlayers.Add(p);
				players[p].NewRound();
				
				seats[ players[p].seat ].SendMessage("ShowHand");
				
				TakeMoney(players[p] , bootAmount);
			}
		}

		// The pot is computed locally first and the server value wins on a mismatch. Example: 3
		// players with boot 4 give 12.
		CurPot = bootAmount * activePlayers.Count;
		if (CurPot != newPot) {
			CurPot = newPot;
		}

		List<Transform> handsTransforms = new List<Transform> ();
		List<int> cardSortOrder = new List<int> ();
		foreach (string aP in activePlayers) {
			handsTransforms.Add(seats [players [aP].seat].GetComponent<PlayerSpot> ().GetHandTransform ());
			// Each seat's sibling index is passed along so dealt cards can be layered to match the
			// seats.
			cardSortOrder.Add(seats[players[aP].seat].transform.GetSiblingIndex());
		}
		cardAnimation.TweenCardDeal(handsTransforms.ToArray() , cardSortOrder.ToArray() , PlayerSpot.cardDealComplete);
		
		tokenStack.GetComponent<TweenScale> ().StartTween (Vector3.zero, Vector3.one, 0.25f);
		
		// firstTurn is an index into activePlayers, not a seat number.
		currentTurn = firstTurn;

		timer.CountDownFrom (15, players[activePlayers[currentTurn]].seat);
		if (activePlayers [currentTurn] == selfId) {
			MyTurn();
		}
	}

	private void Hand(int c1 , int c2 , int c3)
	{
		players [selfId].SetHand (c1, c2, c3);
		seats [players[selfId].seat].SendMessage ("SetCards");

		if(curState == TableState.PLAYING) {
			// If the hand arrives during the local player's turn, MyTurn runs again to set up the
			// turn controls.
			if(selfId == activePlayers[currentTurn]) {
				MyTurn();
			}
		}
	}
	
	private void Seen(string who)
	{
		// Once seen, the player's later calls, raises, shows and sideshows cost double, and MyTurn
		// labels the button CHAAL instead of BLIND.
		players [who].blind = false;
		if (who == selfId) {
			seats [players[selfId].seat].SendMessage ("SetCards");
		}

		if (who != selfId) {
			GameMessageManager._instance.DisplayMessage (String.Format("{0} has seen the cards.",players[who].Nickname), true);
		}
	}

	private void Chaal(string who , bool raised , int newStake , int newPot)
	{
		// Moves reported for anyone other than the current player are ignored.
		if(who != activePlayers[currentTurn])
			return;
		
		// Deductions use the stake before this move: blind pays 1x to call and 2x to raise, seen
		// pays 2x and 4x. TakeMoney caps each at maxStake. The server's new stake and pot are
		// applied only afterwards.
		if(players[who].blind) {
			if(raised) {
				TakeMoney(players[who] , curStake * 2);
			}
			else{
				TakeMoney(players[who] , curStake);
			}
		}
		else{
			if(raised) {
				TakeMoney(players[who] , curStake * 4);
			}
			else{
				TakeMoney(players[who] , curStake * 2);
			}
		}
		
		curStake = newStake;
		CurPot = newPot;
		
		
		// The turn advances only while the pot is uncapped or still under maxPot. Once the pot
		// reaches the cap (32768 by default), no next turn or timer is started.
		if (maxPot == 0 || CurPot < maxPot) {
			currentTurn ++;
			if (currentTurn >= activePlayers.Count) {
				currentTurn = 0;
			}
			
			timer.CountDownFrom (15,players[activePlayers[currentTurn]].seat);
			if (activePlayers [currentTurn] == selfId) {
				MyTurn();
			}
		}
	}
	
	private void Pack(string who)
	{
		if(who != activePlayers[currentTurn])
			return;
		
		seats [players[who].seat].SendMessage ("HideHand");
		// Removing the current entry leaves currentTurn on the next player. Example: [A,B,C] with
		// turn 2; C packs, leaving [A,B], and the turn wraps to 0.
		activePlayers.Remove (who);
		
		if (currentTurn >= activePlayers.Count) {
			currentTurn = 0;
		}
		if(selfId == players[who].UniqueId){
        } else {
		
			GameMessageManager._instance.DisplayMessage (String.Format("{0} packed their cards.",players[who].Nickname), true);
		}
		
		timer.StopCountdown ();
		// A new turn is timed only while at least two players remain.
		if(activePlayers.Count > 1) {
			timer.CountDownFrom (15,players[activePlayers[currentTurn]].seat);
			if (activePlayers [currentTurn] == selfId) {
				MyTurn();
			}
		}
		else{
		}
	}

	private void Sideshow(string fromId , string toId , int newPot)
	{
		// The pair is stored for the accept, reject and leave handlers. The turn does not move
		// until the response arrives.
		sideShowTo = toId;
		sideShowFrom = fromId;
		CurPot = newPot;
		
		// The requester pays the call amount: 1x the stake when blind, 2x when seen.
		if(players[fromId].blind) {
			TakeMoney(players[fromId] , curStake);
		}
		else{
			TakeMoney(players[fromId] , curStake * 2);
		}
		
		//show response
		if(toId == selfId) {
			sideshowResponse.SetActive(true);
			GameMessageManager._instance.DisplayMessage (String.Format("{0} sent you a sideshow requested." , players[fromId].Nickname), false,2);
		}
		else if(fromId == selfId){
			GameMessageManager._instance.DisplayMessage (String.Format("Waiting for response.") , false,2);
		}
		else{
			GameMessageManager._instance.DisplayMessage (String.Format("{0} sent {1} a sideshow requested.", players[fromId].Nickname , players[toId].Nickname) , false);
		}
	}

	private void SideshowHand(string id ,int c1 , int c2 , int c3)
	{
		// Reveals the other sideshow party's cards on their seat.
		players[id].SetHand(c1 , c2 , c3);
		seats[players[id].seat].SendMessage("ShowHand");
	}
	
	private void Show(string who)
	{
		// Asking for a show costs the same as a call.
		TakeMoney(players[who] , (players[who].blind)?curStake:curStake * 2);
		if (who != selfId) {
			GameMessageManager._instance.DisplayMessage (String.Format("{0} ask for show." , players[who].Nickname), true,2);
		}
	}
	
	private void SideshowAccept(string winnerId , string loserId)
	{
		GameMessageManager._instance.DisplayMessage (String.Format("{0} won the sideshow.", (winnerId == selfId)?"You":players[winnerId].Nickname), true,1.5f);
		
		// The loser is removed as in Pack. When the loser came after the requester (the requester
		// at index 0 and the loser last), currentTurn still points at the requester and moves on.
		int loserIndex = activePlayers.IndexOf (loserId);
		activePlayers.Remove (loserId);
		if (loserIndex > currentTurn)
			currentTurn ++;
		if ((currentTurn >= activePlayers.Count)) {
			currentTurn = 0;
		}
		
		timer.CountDownFrom (15, players[activePlayers[currentTurn]].seat);
		if (activePlayers [currentTurn] == selfId) {
			MyTurn();
		}
		
		// The sideshow hands stay on view for 5 seconds before HideAfterSideshow clears them.
		StartCoroutine(HideAfterSideshow(winnerId , loserId));

		if(sideShowTo == selfId) {
			sideshowResponse.SetActive(false);
		}
		sideShowTo = string.Empty;
		sideShowFrom = string.Empty;
	}
	
	private void SideshowReject()
	{
		GameMessageManager._instance.DisplayMessage ("Sideshow request rejected.", true,1.5f);
		
		// On a rejection the turn passes from the requester to the next player.
		currentTurn ++;
		if(currentTurn >= activePlayers.Count){
			currentTurn = 0;
		}

		timer.CountDownFrom (15, players[activePlayers[currentTurn]].seat);
		if (activePlayers [currentTurn] == selfId) {
			MyTurn();
		}
		
		if(sideShowTo == selfId) {
			sideshowResponse.SetActive(false);
		}
		sideShowTo = string.Empty;
		sideShowFrom = string.Empty;
	}
	
	private void Timeout(string who , string newTurnId)
	{
		if(who != activePlayers[currentTurn])
			return;
		
		
		seats [players[who].seat].SendMessage ("TimeOut");
		if(who == selfId){
			DisableTurnButtons();
		}
		else{
			GameMessageManager._instance.DisplayMessage (String.Format("{0} timed out.",players[who].Nickname) , true,2);
		}
		// Removed like a pack. If the server's next turn id does not match the local turn, no new
		// timer is started.
		activePlayers.Remove(who);
		if (currentTurn >= activePlayers.Count) {
			currentTurn = 0;
		}
		
		if(newTurnId != activePlayers[currentTurn])
			return;
		
		
		timer.StopCountdown ();
		if(activePlayers.Count > 1) {
			timer.CountDownFrom (15,players[activePlayers[currentTurn]].seat);
			if (activePlayers [currentTurn] == selfId) {
				MyTurn();
			}
		}
		else{
		}
	}

	
	private void Won(string who , Message msg)
	{
        // Message layout: 0 is the winner, 1 says whether hands are revealed, 2 is the amount and
        // 3 is the list of hands as "id:c1,c2,c3" entries joined by ';'.
        CurPot = msg.GetInt(2);

		int amount = msg.GetInt(2);
		// The winner's balance is credited locally with the amount the server sent.
		SetMoney(players[who] , players[who].money  + amount);
		DisableTurnButtons();
		
		
		
		if (who == selfId)  {
			winnerPanel.Show (amount);
		}
		else{
			GameMessageManager._instance.DisplayMessage (String.Format("{0} won the pot. {1}", players [who].Nickname, Constants.CurrencyString (amount)), true,2);
		}
		
		CurPot = 0;
		if(msg.GetBoolean(1)) {
			string[] allHands = msg.GetString(3).Split(';');
			for(int i= 0 ; i < allHands.Length ; i ++) {
				if(!string.IsNullOrEmpty(allHands[i])) {
					string playerId = allHands[i].Split(':')[0];
					string[] cards = allHands[i].Split(':')[1].Split(',');
					
					players[playerId].SetHand(int.Parse(cards[0]) , int.Parse(cards[1]) , int.Parse(cards[2]));
					seats[players[playerId].seat].SendMessage("SetCards");
				}
			}
		}
		
		// The token stack flies to the winner's token, then shrinks to zero and returns to its
		// start position, ready for the next round's scale-up in RoundStarted.
		Vector3 pos = seats [players[who].seat].transform.FindChild ("Token").transform.position;
		tokenStack.GetComponent<TweenPoisition> ().StartTween (tokenStack.transform.position, new Vector3 (pos.x, pos.y, -5), 0.5f , delegate() {
			tokenStack.transform.localScale = new Vector3(0,0,0);
			tokenStack.transform.localPosition = new Vector3(-1.52f, 0.36f, -5);
		});
		TokenManager._instance.ClearTokenList ();
	}

	private void MaxPot()
	{
	}
	
	private void Draw(string winnerData , string hands)
	{
		string[] winners = winnerData.Split (',');
		
		GameMessageManager._instance.DisplayMessage ("Game was drawn!", false,2);
		for (int i = 0 ; i < winners.Length ; i ++) {
			// The pot is split with integer division before CurPot is reset: a pot of 25 between 2
			// winners credits 12 each.
			SetMoney(players[winners[i]] , players[winners[i]].money  + (CurPot / winners.Length));
		}
		
		CurPot = 0;
		
		string[] allHands = hands.Split(';');
		for(int i= 0 ; i < allHands.Length ; i ++) {
			if(!string.IsNullOrEmpty(allHands[i])) {
				string playerId = allHands[i].Split(':')[0];
				string[] cards = allHands[i].Split(':')[1].Split(',');
				
				players[playerId].SetHand(int.Parse(cards[0]) , int.Parse(cards[1]) , int.Parse(cards[2]));
				seats[players[playerId].seat].SendMessage("SetCards");
			}
		}
		TokenManager._instance.ClearTokenList ();
	}

	private void ChatReceived(string playerId , string message)
	{
		seats [players[playerId].seat].SendMessage ("ShowChatMessage", message);
		// The history line joins the local nickname, the sender's nickname and the text with
		// colons.
		ChatManager.instance.FeedTextToChatHistory (players [selfId].Nickname + ":" + players [playerId].Nickname + ":" + message);
	}
	
	private void NotEnoughMoney()
	{
		msgBox.Show ("You don't have enough money to play.", null, MessageBoxType.NONE, true);
		seats [players [selfId].seat].SendMessage ("HideCard");
	}
	
	private void CantStartRound()
	{
		Debug.Log ("Can't Start round");
		// Hands are hidden only on seats that have a player.
		foreach(KeyValuePair<string , Player> p in players) {
			if (p.Value.seat != -1)
				seats[p.Value.seat].SendMessage("HideHand");
		}
	}

	private void MyTurn()
	{
        if (PlayerPrefsManager.GetVibrationStatus())
        {
            Handheld.Vibrate();
        }
		// Each turn starts as a call, with the bet manager set to the blind or seen call amount.
		raised = false;
		betManager.SetActive (true);
		betManager.SendMessage ("Call");
		if (curStake >= maxStake) {
			betManager.SendMessage ("MaxStake");
		}
		
		if(players[selfId].blind) {
			betManager.SendMessage ("SetAmount",curStake);
		}
		else{
			betManager.SendMessage ("SetAmount",curStake * 2);
		}
		
		btnChaal.SetActive (true);
		btnPack.SetActive (true);
		
		
		// See Cards is offered only to a blind player. A sideshow is offered only to a seen player
		// with more than two in play whose previous player has also seen their cards.
		if (players[selfId].blind) {
			btnSeeCards.SetActive(true);    
		}
		else {
			if (activePlayers.Count > 2) {
				int prevPlayer = (currentTurn == 0)?activePlayers.Count - 1 : currentTurn - 1;
				if (!players [activePlayers [prevPlayer]].blind) {
					btnSideshow.SetActive (true);
				}
			}
		}	
		
		// Show needs exactly two players in play: it is offered if the local player is blind, or
		// if both players have seen their cards.
		if (activePlayers.Count == 2) {
			if (players [selfId].blind) {
				btnShow.SetActive (true);
			} else {
				if (!players [activePlayers [0]].blind && !players [activePlayers [1]].blind) {
					btnShow.SetActive (true);
				}
			}
		}

		if (players [selfId].blind) {
			btnChaal.transform.GetChild(0).GetComponent<Text>().text = "BLIND";
		} else {
			btnChaal.transform.GetChild(0).GetComponent<Text>().text = "CHAAL";
		}
	}
	
	private void DisableTurnButtons()
	{
		betManager.SetActive (false);
		
		btnChaal.SetActive (false);
		btnPack.SetActive (false);
		btnSeeCards.SetActive (false);
		btnShow.SetActive (false);
		btnSideshow.SetActive (false);
	}
	
	private IEnumerator HideAfterSideshow(string winner , string loser)
	{
		yield return new WaitForSeconds (5);
		seats [players [loser].seat].SendMessage ("HideHand");
		players [loser].NewRound ();
		// If the local player lost, the winner's hand is reset to -1 values and then shown again.
		if(loser == selfId) {
			players[winner].SetHand(-1,-1,-1);
			seats[players[winner].seat].SendMessage("ShowHand");
		}
	}

    private void SetMoney(Player p, int amount)
	{
		p.money = amount;
		// Unseated players have no seat object, so only the stored balance changes.
		if(p.seat != -1)
			seats [p.seat].SendMessage ("SetMoney", amount);
	}

	private void TakeMoney(Player player , int amount)
    {
        // Single payments are capped at maxStake: with a cap of 1024, a seen raise on a stake of
        // 512 (2048) is taken as 1024.
        if (amount > maxStake)
        {
            amount = maxStake;
        }
        if (player.money >= amount)
        {
            player.money -= amount;
        }

        SetMoney(player, player.money);
		seats[player.seat].SendMessage("DrawTokens", amount);
    }

	private void StartingNewRound()
	{
        // Two passes, so every seat hides its hand before any seat is marked active.
        foreach (GameObject s in seats)
		{
			s.SendMessage ("HideHand");
		}
		foreach (GameObject s in seats)
		{
			s.SendMessage("Active");
		}
    }

    void UpdatePlayerSit(int oldAvgSeatRotation , int newAvgSeatRotation , Player player)
    {
        // Recovers the server seat from the old view seat, then applies the new rotation. Example:
        // old rotation 2, new 0, view seat 1 gives (1-2+5)%5 = 4, which is drawn at seat 4. Adding
        // MAX_SEAT keeps the left operand non-negative.
        int playerSeatDiff = (player.seat - oldAvgSeatRotation + MAX_SEAT) % MAX_SEAT;
        int newPlayerSeat = (newAvgSeatRotation + playerSeatDiff) % MAX_SEAT;
        
        seats[player.seat].SendMessage("LeftSeat");
        player.seat = newPlayerSeat;
        seats[player.seat].SendMessage("TookSeat", player);
    }

    private void OnRoomListed(RoomInfo[] rooms)
	{
        // Acts only while the Game scene is still loaded.
        if (Application.loadedLevelName == "Game")
        {
            // A single listed room leads to creating a new room. Otherwise the first other room that
            // is not full and is not the current one is joined.
            if (rooms.Length == 1)
            {
                RoomManager.CreateRoom(client, null, roomType, true, null, this.OnRoomCreated, OnRoomCreationFailed);
                return;
            }
            for (int i = 0; i < rooms.Length; i++)
            {
                // Picks a room with at most MAX_SEAT online users that differs from the current
                // room.
                if (rooms[i].OnlineUsers <= MAX_SEAT && rooms[i].Id != roomId)
                {
                    JoinNewRoom(rooms[i].Id);
                    break;
                }
            }
        }
	}

    void JoinNewRoom(string newRoomId)
    {
        // roomId is updated first so the join, and later invites, use the new room. The disconnect
        // happens while switchingRoom is true, so OnDisconnect skips the main menu.
        roomId = newRoomId;
        gameConnection.Disconnect();
        RoomManager.JoinRoom(client, roomId, joinData, OnRoomJoinSuccess, OnRoomJoinFail);
    }

	private void OnRoomListFailed(PlayerIOError playerIOError)
	{
		// Resetting both flags lets the player try switching again.
		uiPanel.SetActive (false);
		searchingRoom = false;
		switchingRoom = false;
	}

	private void OnRoomCreated(string roomId)
	{
		JoinNewRoom (roomId);
	}

	private void OnRoomCreationFailed(PlayerIOError playerIoError)
	{
		uiPanel.SetActive (false);
		searchingRoom = false;
		switchingRoom = false;
	}

	private void OnRoomJoinSuccess(Connection connection)
	{
		// The new connection is stored before the reload so the next Game's Awake subscribes to
		// it.
		gameConnection = connection;
        StopAllCoroutines();
		switchingRoom = false;
        LevelManager.LoadLevel("Game");
	}

	private void OnRoomJoinFail(PlayerIOError playerIOError)
	{
		uiPanel.SetActive (false);
		// The old connection is already dropped, so the disconnect that switching held back is
		// handled now.
		switchingRoom = false;
		OnDisconnect (gameConnection, playerIOError.Message);
	}
}
