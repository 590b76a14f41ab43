// Host: builds each scene the game loads, in code, with the objects, child paths and inspector
// references its scripts read and every button wired as the scene would be. Art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Builder;

namespace Host
{
	/// <summary>
	/// Session hands Build to Engine.SceneBuilder, so each scene load runs one of these builders.
	/// Each builder makes a camera carrying the scene's main scripts and then assigns every
	/// reference those scripts read. Every builder except the one for Initialize ends by giving its
	/// scripts a message box and a fade overlay.
	/// </summary>
	static class Scenes
	{
		/// <summary>
		/// A scene's position in this list is the index Build returns. Session loads Order[0]
		/// first.
		/// </summary>
		public static readonly List<string> Order = new List<string> { "Initialize", "Authentication", "MainMenu", "Game", "PrivateRoom", "Tournament", "Leaderboard", "Store", "Settings" };

		/// <summary>
		/// The same count sizes the avatar textures, the sign-up sprites and the settings avatar
		/// frames, so these arrays always line up index for index.
		/// </summary>
		const int AVATARS = 6;
		static Texture2D[] avatars;
		static Texture2D mask;

		public static int Build(string name)
		{
			// The avatar and mask textures are made once, on the first Build, and then shared by
			// every later scene. So AvatarManager, the seats and the settings panel all hold the
			// same texture objects.
			if (avatars == null)
			{
				avatars = new Texture2D[AVATARS];
				for (int i = 0; i < AVATARS; i++) avatars[i] = Texture("avatar" + i, 64);
				mask = Texture("mask", 64);
			}
			// An unknown name matches no case and builds nothing, and IndexOf then returns -1.
			switch (name)
			{
				case "Initialize": Initialize(); break;
				case "Authentication": Authentication(); break;
				case "MainMenu": MainMenu(); break;
				// The three table scenes share one builder that branches on the scene name.
				case "Game": case "PrivateRoom": case "Tournament": Table(name); break;
				case "Leaderboard": Leaderboard(); break;
				case "Store": Store(); break;
				case "Settings": Settings(); break;
			}
			return Order.IndexOf(name);
		}

		static void Initialize()
		{
			Camera();
			InitializeComponent init = Add<InitializeComponent>("Initialize");
			// Each of the three prefabs is made through Engine.MakePrefab, gets its one script,
			// and is handed to InitializeComponent.
			init.coreEvents = Engine.MakePrefab(new GameObject("CoreEvents"));
			init.coreEvents.AddComponent<Soomla.CoreEvents>();
			init.storeEvents = Engine.MakePrefab(new GameObject("StoreEvents"));
			init.storeEvents.AddComponent<Soomla.Store.StoreEvents>();
			init.storeInterface = Engine.MakePrefab(new GameObject("TeenPattiStoreInterface"));
			init.storeInterface.AddComponent<TeenPattiStoreInterface>();
			AvatarManager avatarManager = Add<AvatarManager>("AvatarManager");
			avatarManager.avatarTextures = avatars;
			avatarManager.maskTexture = mask;
			Add<NotificationManager>("NotificationManager");
			Add<TestTexture>("TestTexture");
			Picture("Canvas/Splash", "splash");
		}

		static void Authentication()
		{
			// The login buttons send their messages to the camera, which carries Authentication
			// and BackButtonManager.
			GameObject cam = Camera(typeof(Authentication), typeof(BackButtonManager));
			Authentication auth = cam.GetComponent<Authentication>();
			auth.isTest = false;
			auth.defaultTexture = Texture("defaultProfile", 128);
			Send("Canvas/Buttons/GuestButton", cam, "BtnGuestLogin");
			Send("Canvas/Buttons/FacebookButton", cam, "BtnFBLogin");
			GameObject panel = Obj("Canvas/LoginPanel");
			auth.newProfWindow = panel;
			// The login panel starts in a state containing "Close", so Session hides it and every
			// child until its animator state changes.
			Anim("Canvas/LoginPanel", "CloseLoginPanel");
			SignUp signUp = Add<SignUp>("Canvas/LoginPanel");
			signUp.authTarget = cam;
			signUp.inputField = Add<InputField>("Canvas/LoginPanel/Nickname");
			// Authentication and SignUp share one input field, so a nickname typed there is seen
			// by both.
			auth.nicknameField = signUp.inputField;
			signUp.avatarField = Picture("Canvas/LoginPanel/Avatar");
			signUp.avatarSprites = new Sprite[AVATARS];
			for (int i = 0; i < AVATARS; i++)
			{
				// Each avatar button sends its index as a string, "0" to "5", to the panel that
				// carries SignUp.
				signUp.avatarSprites[i] = WebImageManager.GetImageSprite(avatars[i], 64f);
				Send("Canvas/LoginPanel/Avatars/Avatar" + i, panel, "OnAvatarChange", i + string.Empty);
			}
			// The avatar field starts on the first avatar, so it matches the first avatar button.
			signUp.avatarField.sprite = signUp.avatarSprites[0];
			signUp.errorText = Label("Canvas/LoginPanel/Error");
			Send("Canvas/LoginPanel/Register", panel, "RegisterGuest");
			Send("Canvas/LoginPanel/Close", panel, "ClosePanel");
			// The overlay object starts inactive, so it and its login text stay out of the screen
			// listing until it is activated.
			auth.uiBlockOverlay = Obj("Canvas/Overlay", false);
			auth.loginText = Label("Canvas/Overlay/LoginText");
			Send("Canvas/Back", cam, "BtnBack");
			auth.msgBox = MessageBox();
			auth.fadeEffect = Fade();
		}

		static void MainMenu()
		{
			GameObject cam = Camera(typeof(MainMenu), typeof(Lobby), typeof(BackButtonManager));
			MainMenu menu = cam.GetComponent<MainMenu>();
			// The array holds 53 entries: indexes 0 to 51 are the card faces and index 52 is the
			// "noCard" sprite.
			menu.cards = new Sprite[53];
			Blanks("card", 52).CopyTo(menu.cards, 0);
			menu.cards[52] = Blank("noCard");
			Label("Canvas/BottomPanel/CoinDetails/Coin");
			// The coin label's object gets both a Text and a SmoothText.
			Add<SmoothText>("Canvas/BottomPanel/CoinDetails/Coin");
			Picture("Canvas/BottomPanel/BasicDetails/ProfilePic");
			Label("Canvas/BottomPanel/BasicDetails/Name");
			Label("Canvas/BottomPanel/BasicDetails/LevelLabel");
			ProfilePanel profile = Add<ProfilePanel>("Canvas/BottomPanel");
			// The animator sits on GameDetails, not on BottomPanel, so only the details block
			// starts hidden; the basic details and buttons stay visible.
			profile.anim = Anim("Canvas/BottomPanel/GameDetails", "CloseProfilePanel");
			Send("Canvas/BottomPanel/BasicDetails/ProfileButton", profile.gameObject, "ToggleProfilePanel");
			Label("Canvas/BottomPanel/GameDetails/HandPanel/HandPlayed");
			Label("Canvas/BottomPanel/GameDetails/HandPanel/HandWon");
			Label("Canvas/BottomPanel/GameDetails/AmountPanel/BestWonAmount");
			for (int i = 0; i < 3; i++) Picture("Canvas/BottomPanel/GameDetails/BestHand/CardPanel/Card" + i);
			menu.timerLable = Label("Canvas/BottomPanel/Timer");

			DailyReward reward = Add<DailyReward>("DailyReward");
			LinkAccount link = Add<LinkAccount>("LinkAccount");
			// Both buttons start inactive and are left out of the listing until activated.
			Send("Canvas/BottomPanel/Button Panel/DailyRewardButton", cam, "BtnDailyReward", null, false);
			Send("Canvas/BottomPanel/Button Panel/FacebookLinkButton", link.gameObject, "BtnFacebookLogin", null, false);

			Send("Canvas/Menu/FindGame", cam, "BtnFindGame");
			Send("Canvas/Menu/NoLimitGame", cam, "BtnFindNoLimitGame");
			Send("Canvas/Menu/Leaderboard", cam, "BtnLeaderboard");
			Send("Canvas/Menu/Store", cam, "BtnStore");
			Send("Canvas/Menu/Settings", cam, "BtnSettings");
			Send("Canvas/Menu/Back", cam, "BtnBack");

			reward.popUp = Popup("Canvas/DailyRewardPanel");
			for (int i = 0; i < 3; i++)
			{
				// Copying the loop variable gives each closure its own chest number. Without the
				// copy, all three handlers would share one variable and see its final value, 3.
				int chest = i;
				Click("Canvas/DailyRewardPanel/Chest" + i, () => reward.Btn_TreassureBox(chest));
			}
			Send("Canvas/DailyRewardPanel/Close", reward.gameObject, "ToggelRewardWindow");

			// The private table panel is driven through PrivateTableUI, which keeps the camera as
			// its manager. Its Show and Hide buttons send messages to that script, not to the
			// camera.
			PrivateTableUI privateTable = Add<PrivateTableUI>("PrivateTableUI");
			privateTable.manager = cam;
			privateTable.popUp = Popup("Canvas/PrivateTablePanel");
			privateTable.inputField = Add<InputField>("Canvas/PrivateTablePanel/Code");
			privateTable.errorText = Label("Canvas/PrivateTablePanel/Error");
			Send("Canvas/Menu/PrivateTable", privateTable.gameObject, "BtnShowPrivateTablePanel");
			Send("Canvas/PrivateTablePanel/Create", privateTable.gameObject, "BtnCreateRoom");
			Send("Canvas/PrivateTablePanel/Join", privateTable.gameObject, "BtnJoinRoom");
			Send("Canvas/PrivateTablePanel/Close", privateTable.gameObject, "BtnHidePrivateTablePanel");

			TournamentUI tournament = Add<TournamentUI>("TournamentUI");
			tournament.manager = cam;
			tournament.popUp = Popup("Canvas/TournamentPanel");
			// The tournament uses two pop-ups, the selection window and the info window, and both
			// start closed.
			tournament.tournamentInfoPopUp = Popup("Canvas/TournamentInfoPanel");
			Label("Canvas/TournamentInfoPanel/Text", "Win every chip at the table to win the tournament.");
			tournament.buyIn = Label("Canvas/TournamentPanel/BuyIn");
			tournament.entryFee = Label("Canvas/TournamentPanel/EntryFee");
			tournament.winningAmount = Label("Canvas/TournamentPanel/WinningAmount");
			for (int i = 0; i < 4; i++)
			{
				// The same per-iteration copy binds each of the four tier buttons to its own tier,
				// 0 to 3.
				int tier = i;
				Click("Canvas/TournamentPanel/Tier" + i, () => tournament.OnTournamentTypeChange(tier));
			}
			// Send returns the button's object, and the UI button on it is kept so the tournament
			// script can reach the join button.
			tournament.joinButton = Send("Canvas/TournamentPanel/Join", tournament.gameObject, "BtnJoinTournamentRoom").GetComponent<UnityEngine.UI.Button>();
			Send("Canvas/TournamentPanel/Info", tournament.gameObject, "BtnShowTournamentInfo");
			Send("Canvas/TournamentPanel/Close", tournament.gameObject, "BtnHideTournamentSelectionWindow");
			Send("Canvas/TournamentInfoPanel/Close", tournament.gameObject, "BtnHideTournamentInfo");
			Send("Canvas/Menu/Tournament", tournament.gameObject, "BtnShowTournamentSelectionWindow");

			// One inactive overlay with a wait text is shared by the menu, private table and
			// tournament scripts.
			GameObject overlay = Obj("Canvas/Overlay", false);
			Label("Canvas/Overlay/Text", "Please wait...");
			menu.uiOverlay = privateTable.uiOverlay = tournament.uiOverlay = overlay;
			link.isTest = false;
			link.defaultProfilePic = Texture("defaultProfile", 128);
			// The link message box lives at its own path, and its close button sends "BtnClose" to
			// LinkAccount instead of just hiding.
			link.msgBox = MessageBox("Canvas/LinkMessageBox", link.gameObject, "BtnClose");
			// Menu, reward and private-table scripts share the single default message box at
			// "Canvas/MessageBox".
			menu.msgBox = reward.msgBox = privateTable.msgBox = MessageBox();
			menu.fadeEffect = privateTable.fadeEffect = tournament.fadeEffect = Fade();
		}

		static void Table(string scene)
		{
			GameObject cam = Camera(typeof(BackButtonManager), typeof(CameraAspect));
			// Tournament is stored in a Game variable, so it derives from Game. The rest of this
			// builder fills the same fields whichever of the two was added.
			Game game = scene == "Tournament" ? cam.AddComponent<Tournament>() : cam.AddComponent<Game>();
			// The table gets the 52 faces only, with no "noCard" entry, plus a separate card back.
			game.cards = Blanks("card", 52);
			game.cardBack = Blank("cardBack");

			GameObject table = Obj("Table");
			AspectAdjustPosition adjust = table.AddComponent<AspectAdjustPosition>();
			// Every aspect-ratio position is set to the origin.
			adjust.pos5_4 = adjust.pos4_3 = adjust.pos3_2 = adjust.pos16_10 = adjust.pos5_3 = adjust.pos16_9 = Vector3.zero;
			table.AddComponent<AspectAdjustScale>();
			CardAnimations dealer = Add<CardAnimations>("Table/Dealer");
			Add<SpriteRenderer>("Table/Dealer").sprite = Blank("dealer");
			Add<AudioSource>("Audio");
			Add<CardSound>("Audio").cardDealClip = new AudioClip { name = "cardDeal" };

			Countdown countdown = Add<Countdown>("Canvas/Countdown");
			// The countdown's object also gets a Text, so one object carries both scripts.
			Label("Canvas/Countdown");
			// Obj finds the existing Dealer object, so the countdown renders on the same sprite
			// renderer the dealer got above.
			countdown.dealerGirlRender = Obj("Table/Dealer").GetComponent<SpriteRenderer>();
			// The dealer sprites, sprite timers and seats all have Game.MAX_SEAT entries, so seat
			// i pairs with timer i.
			countdown.dealerGirlSprites = Blanks("dealer", Game.MAX_SEAT);
			countdown.spriteTimers = new SpriteTimer[Game.MAX_SEAT];
			game.seats = new GameObject[Game.MAX_SEAT];
			Texture2D defaultImg = Texture("defaultProfile", 128);
			for (int i = 0; i < Game.MAX_SEAT; i++)
			{
				// For seat 2 the paths are "Table/Seats/Seat2/Hand", "Table/Seats/Seat2/SitButton"
				// and so on. The sit button sends "2" as its parameter.
				string seat = "Table/Seats/Seat" + i;
				PlayerSpot spot = Add<PlayerSpot>(seat);
				game.seats[i] = spot.gameObject;
				spot.defaultImg = defaultImg;
				spot.maskImg = mask;
				spot.cardAnimation = dealer;
				// The hand, the waiting text and the profile and name objects start inactive; the
				// timer and token objects start active.
				Obj(seat + "/Hand", false);
				for (int c = 0; c < 3; c++) Add<SpriteRenderer>(seat + "/Hand/Card" + c);
				Label(seat + "/Text", "Waiting...", false);
				Send(seat + "/SitButton", cam, "BtnTakeSeat", i + string.Empty);
				Add<SpriteRenderer>(seat + "/ProfileImgFrame/ProfileImg", false);
				Add<TextMesh>(seat + "/TextFrame/Name", false);
				Add<TextMesh>(seat + "/TextFrame/Money", false);
				Obj(seat + "/Token");
				Add<SpriteRenderer>(seat + "/Timer").sprite = Blank("timer");
				// The SpriteTimer shares its object with the timer's sprite renderer, which the
				// later loop reads through GetComponent.
				countdown.spriteTimers[i] = Add<SpriteTimer>(seat + "/Timer");
				spot.chatBubble = Obj(seat + "/ChatBubble", false);
				spot.chatText = Label(seat + "/ChatBubble/Text");
				// Only private rooms get a per-seat invite button.
				if (scene == "PrivateRoom") Send(seat + "/InviteButton", cam, "BtnInvite");
			}
			// All timer renderers start disabled, so the screen listing shows no seat timer until
			// one is enabled.
			for (int i = 0; i < Game.MAX_SEAT; i++) countdown.spriteTimers[i].GetComponent<SpriteRenderer>().enabled = false;
			game.timer = countdown;
			game.cardAnimation = dealer;

			TokenManager tokens = Add<TokenManager>("Table/Pot");
			// The token prefab carries a sprite and a position tween, and TokenManager holds it as
			// its template.
			tokens.tokenPrefab = Engine.MakePrefab(new GameObject("Token"));
			tokens.tokenPrefab.AddComponent<SpriteRenderer>().sprite = Blank("token");
			tokens.tokenPrefab.AddComponent<TweenPoisition>();
			game.currentPotSmoothText = Add<SmoothText>("Table/Pot/Amount");
			Label("Table/Pot/Amount");
			// The token stack gets a sprite, a scale tween and a position tween on one object.
			game.tokenStack = Obj("Table/TokenStack");
			game.tokenStack.AddComponent<SpriteRenderer>().sprite = Blank("tokenStack");
			game.tokenStack.AddComponent<TweenScale>();
			game.tokenStack.AddComponent<TweenPoisition>();
			game.fixedText = Label("Canvas/FixedText");

			// The bet manager starts inactive, which also keeps its Call, Raise and Amount
			// children out of the listing until it is activated.
			BetManager bet = Add<BetManager>("Canvas/TurnPanel/BetManager", false);
			game.betManager = bet.gameObject;
			bet.btnCall = Send("Canvas/TurnPanel/BetManager/Call", cam, "BtnCall");
			bet.btnRaise = Send("Canvas/TurnPanel/BetManager/Raise", cam, "BtnRaise");
			bet.betAmount = Add<SmoothText>("Canvas/TurnPanel/BetManager/Amount");
			Label("Canvas/TurnPanel/BetManager/Amount");
			// All five turn buttons start inactive and send their messages to the camera, where
			// the Game or Tournament script sits.
			game.btnChaal = Send("Canvas/TurnPanel/Chaal", cam, "BtnChaal", null, false);
			Label("Canvas/TurnPanel/Chaal/Text", "CHAAL");
			game.btnPack = Send("Canvas/TurnPanel/Pack", cam, "BtnPack", null, false);
			game.btnSeeCards = Send("Canvas/TurnPanel/SeeCards", cam, "BtnSee", null, false);
			game.btnShow = Send("Canvas/TurnPanel/Show", cam, "BtnShow", null, false);
			game.btnSideshow = Send("Canvas/TurnPanel/Sideshow", cam, "BtnSideshow", null, false);
			game.sideshowResponse = Obj("Canvas/SideshowResponse", false);
			Send("Canvas/SideshowResponse/Accept", cam, "BtnSideshowAccept");
			Send("Canvas/SideshowResponse/Reject", cam, "BtnSideshowReject");

			Send("Canvas/Menu/Back", cam, "BtnBack");
			Send("Canvas/Menu/StandUp", cam, "BtnStandUp");
			Send("Canvas/Menu/Sit", cam, "BtnSit");
			game.exitPanelAnimController = Anim("Canvas/ExitPanel", "ExitPanelClose");
			Send("Canvas/ExitPanel/Lobby", cam, "BtnLobby");
			// Only the plain game offers switching tables from the exit panel.
			if (scene == "Game") Send("Canvas/ExitPanel/SwitchTable", cam, "BtnSwitch");
			Send("Canvas/ExitPanel/Close", cam, "BtnBack");
			game.btnInvite = Send("Canvas/InviteButton", cam, "BtnInvite", null, false);
			Picture("Canvas/InviteButton/Icon", "invite");
			Label("Canvas/InviteButton/Code");
			// In private rooms an invite-details pop-up starts closed. Its close button sends
			// "ClosePanel" to the pop-up's own object.
			if (scene == "PrivateRoom")
			{
				Popup("Canvas/InviteDetails");
				Label("Canvas/InviteDetails/Text", "Share the code on the invite button with your friends.");
				Send("Canvas/InviteDetails/Close", Obj("Canvas/InviteDetails"), "ClosePanel");
			}

			game.chatBox = Add<InputField>("Canvas/Chat/ChatBox");
			Send("Canvas/Chat/Send", cam, "BtnChat");
			ChatManager chat = Add<ChatManager>("ChatManager");
			chat.popUp = Popup("Canvas/ChatHistory");
			// The cast expects the content object's transform to be a RectTransform.
			chat.contentHeader = (RectTransform)Obj("Canvas/ChatHistory/Content").transform;
			// The prefab order is fixed: the own-chat bubble first, then the other players'
			// bubble.
			chat.chatBubblePrefabs = new[] { ChatBubblePrefab("MyChat"), ChatBubblePrefab("OtherChat") };
			// The history button sends "TogglePanel" to the chat pop-up's object, not to the
			// ChatManager.
			Send("Canvas/Chat/History", chat.popUp.gameObject, "TogglePanel");

			GameMessageManager messages = Add<GameMessageManager>("Canvas/Notice");
			messages.noticePanel = Add<Image>("Canvas/Notice");
			// The notice image starts disabled, while its text child still shows whenever it holds
			// text.
			messages.noticePanel.enabled = false;
			messages.msgText = Label("Canvas/Notice/Text");
			HelpPanel help = Add<HelpPanel>("Canvas/HelpPanel");
			help.animController = Anim("Canvas/HelpPanel", "CloseHelpPanel");
			Label("Canvas/HelpPanel/Text", "Trail > Pure sequence > Sequence > Color > Pair > High card");
			Send("Canvas/Menu/Help", help.gameObject, "ToggelHelpPanel");
			Send("Canvas/HelpPanel/Close", help.gameObject, "ToggelHelpPanel");
			game.tableDetailsPopUp = Popup("Canvas/TableDetails");
			Label("Canvas/TableDetails/Text", "Boot is collected from every player at the start of a round.");
			// The close button sends "ClosePanel" to the pop-up's own object.
			Send("Canvas/TableDetails/Close", game.tableDetailsPopUp.gameObject, "ClosePanel");
			game.winnerPanel = Add<WinnerPanel>("Canvas/WinnerPanel");
			game.winnerPanel.popUp = Popup("Canvas/WinnerPanel");
			game.winnerPanel.amountText = Label("Canvas/WinnerPanel/Amount");
			// The overlay starts inactive and is kept on Game as its UI panel.
			game.uiPanel = Obj("Canvas/Overlay", false);
			Label("Canvas/Overlay/Text", "Please wait...");
			if (scene == "Tournament")
			{
				TournamentLeaderboard standings = Add<TournamentLeaderboard>("Canvas/Standings");
				standings.popUp = Popup("Canvas/Standings");
				// The standings rows line up with the seats: one row per seat, each with an
				// avatar, name and money child.
				standings.playerRecordsObject = new Transform[Game.MAX_SEAT];
				for (int i = 0; i < Game.MAX_SEAT; i++)
				{
					string row = "Canvas/Standings/Row" + i;
					Picture(row + "/Frame/Avatar");
					Label(row + "/Name");
					Label(row + "/Money");
					standings.playerRecordsObject[i] = Obj(row).transform;
				}
				Send("Canvas/Menu/Standings", standings.gameObject, "ShowLeaderboard");
				Send("Canvas/Standings/Close", standings.gameObject, "HideLeaderboard");
			}
			game.msgBox = MessageBox();
			game.fadeEffect = Fade();
		}

		static GameObject ChatBubblePrefab(string name)
		{
			// The bubble prefab gets Sender and Text children, each with a Text. The two
			// references are written into private fields through Builder.Field.
			GameObject bubble = Engine.MakePrefab(new GameObject(name));
			ChatBubble chatBubble = bubble.AddComponent<ChatBubble>();
			GameObject sender = new GameObject("Sender");
			sender.transform.SetParent(bubble.transform);
			GameObject text = new GameObject("Text");
			text.transform.SetParent(bubble.transform);
			Field(chatBubble, "senderName", sender.AddComponent<Text>());
			Field(chatBubble, "chatText", text.AddComponent<Text>());
			return bubble;
		}

		static void Leaderboard()
		{
			GameObject cam = Camera(typeof(Leaderboard), typeof(BackButtonManager));
			Leaderboard board = cam.GetComponent<Leaderboard>();
			board.loadingImage = Picture("Canvas/Loading", "loading");
			board.contentHeader = (RectTransform)Obj("Canvas/Scores/Content").transform;
			Label("Canvas/LocalPlayer/RankFrame/Rank");
			Picture("Canvas/LocalPlayer/Avatar");
			Label("Canvas/LocalPlayer/Name");
			Label("Canvas/LocalPlayer/Amount");
			board.localPlayerObj = Obj("Canvas/LocalPlayer");
			// The score prefab is built by hand instead of with Obj, because Obj only searches the
			// scene roots and would not find the prefab.
			GameObject score = Engine.MakePrefab(new GameObject("Score"));
			foreach (string child in new[] { "RankFrame/Rank", "AvatarFrame/Avatar", "Details/Name", "Details/Amount" })
			{
				string[] parts = child.Split('/');
				Transform parent = score.transform.FindChild(parts[0]);
				if (parent == null)
				{
					parent = new GameObject(parts[0]).transform;
					parent.SetParent(score.transform);
				}
				GameObject leaf = new GameObject(parts[1]);
				leaf.transform.SetParent(parent);
				if (parts[1] == "Avatar") leaf.AddComponent<Image>();
				else leaf.AddComponent<Text>();
			}
			board.scorePrefab = score;
			Send("Canvas/Back", cam, "BtnBack");
			board.msgBox = MessageBox();
			board.fadeEffect = Fade();
		}

		static void Store()
		{
			GameObject cam = Camera(typeof(Store), typeof(BackButtonManager));
			Store store = cam.GetComponent<Store>();
			// One price label and one buy button are made per entry of Constants._ItemIds. Each
			// click passes its own item index to BtnPurchaseProduct.
			store.itemPriceLabels = new Text[Constants._ItemIds.Length];
			for (int i = 0; i < Constants._ItemIds.Length; i++)
			{
				int item = i;
				store.itemPriceLabels[i] = Label("Canvas/Items/Item" + i + "/Price");
				Click("Canvas/Items/Item" + i + "/Buy", () => store.BtnPurchaseProduct(item));
			}
			Send("Canvas/FreeCoins", cam, "BtnFreeCoins");
			Send("Canvas/Back", cam, "BtnBack");
			// The store's initialize panel starts active with a loading picture and text.
			store.initializePanel = Obj("Canvas/InitializePanel");
			Picture("Canvas/InitializePanel/Loading", "loading");
			Label("Canvas/InitializePanel/Text", "Connecting to store...");
			store.msgBox = MessageBox();
			store.fadeEffect = Fade();
		}

		static void Settings()
		{
			// The settings camera carries only Settings, with no BackButtonManager.
			GameObject cam = Camera(typeof(Settings));
			Settings settings = cam.GetComponent<Settings>();
			settings.musicToggle = Toggle("Canvas/Toggles/Music", settings.OnMusicStatusChange);
			settings.vibrationToggle = Toggle("Canvas/Toggles/Vibration", settings.OnVibrationStatusChange);
			settings.notificationToggle = Toggle("Canvas/Toggles/Notification", settings.OnNotificationStatusChange);
			settings.nicknameInputField = Add<InputField>("Canvas/Profile/Nickname");
			settings.avatarImage = Picture("Canvas/Profile/Avatar");
			settings.idLabel = Label("Canvas/Profile/Id");
			Send("Canvas/Profile/ChangeAvatar", cam, "OpenProfilePicPanel");
			Send("Canvas/Save", cam, "SaveChanges");
			Send("Canvas/Logout", cam, "Logout");
			Send("Canvas/Close", cam, "CloseSettingWindow");
			settings.avatarPanelAnim = Anim("Canvas/AvatarPanel", "Close");
			SettingAvatarPanel avatarPanel = Add<SettingAvatarPanel>("Canvas/AvatarPanel");
			avatarPanel.avatarFrame = new Image[AVATARS];
			for (int i = 0; i < AVATARS; i++)
			{
				Texture2D avatar = avatars[i];
				int index = i;
				avatarPanel.avatarFrame[i] = Picture("Canvas/AvatarPanel/Avatar" + i + "/Frame", "frame");
				// Picking an avatar sets it on Settings, highlights frame i and plays "Close",
				// after which Session hides the avatar panel again.
				Click("Canvas/AvatarPanel/Avatar" + i, () =>
				{
					settings.SetAvatar(avatar);
					avatarPanel.UpdateSelectedSpriteColor(index);
					settings.avatarPanelAnim.Play("Close");
				});
			}
			settings.msgBox = MessageBox();
			settings.fadeEffect = Fade();
		}

		static global::Toggle Toggle(string path, System.Action onChange)
		{
			// The label shows the last path name, e.g. "Music" for "Canvas/Toggles/Music".
			Label(path + "/Label", path.Substring(path.LastIndexOf('/') + 1));
			global::Toggle toggle = Add<global::Toggle>(path);
			toggle.button = Add<UnityEngine.UI.Button>(path);
			toggle.checkMark = Picture(path + "/CheckMark", "check");
			// A fresh click event is made for each toggle, so its listener calls only this
			// toggle's change handler.
			toggle.OnClick = new UnityEngine.UI.Button.ButtonClickedEvent();
			toggle.OnClick.AddListener(onChange);
			return toggle;
		}
	}
}
