/*
 * Drives the login screen. A guest login or a Facebook login authenticates with Player.IO, saves
 * the resulting client in Constants.client and joins a login room, sending the game version as
 * join data. Messages from the server on that connection decide what happens next. A profile reply
 * fills PlayerProfile and leads to the main menu, and a create-profile request is answered with a
 * nickname. curState, through ChangeState, shows or hides the blocking overlay, and ResetState
 * clears it four seconds after a failure. For Facebook users the main menu loads only once
 * LoadMainMenuLevel sees both the picture flag and the server-data flag set.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;
using Facebook;
using System.Collections;
using System.Collections.Generic;
using TeenPattiUI;

public class Authentication : MonoBehaviour
{
	/// <summary>
	/// When true, OnAuthSuccess points the multiplayer client at a development server before the
	/// login room is joined.
	/// </summary>
	public bool isTest = true;
	// Login states
	private enum LoginState : byte
	{
		/// <summary>
		/// NONE hides the overlay, LOGGING_IN shows it, and NEW_PROFILE opens the profile panel and
		/// hides the overlay.
		/// </summary>
		NONE,
		LOGGING_IN,
		NEW_PROFILE
	}
	/// <summary>
	/// Starts as NONE, the enum default, so a first ChangeState(LoginState.NONE) is a no-op and
	/// leaves the overlay as the scene set it.
	/// </summary>
	private LoginState curState;

	[HideInInspector] public GameObject loginButtons;
	public GameObject uiBlockOverlay;

	/// <summary>
	/// Connection to the login room
	/// </summary>
	private PlayerIOClient.Connection loginConnection;
	/// <summary>
	/// Static, so it outlives this component: the first Awake in the process only sets it, and any
	/// later Awake fades out instead.
	/// </summary>
	private static bool initialized = false;

	/// <summary>
	/// Set by OnImageRetrieved, or by the guest branch of GotProfile; LoadMainMenuLevel waits on it
	/// together with dataFetchedFromServer.
	/// </summary>
	private bool profilePicFetched = false;
	private bool dataFetchedFromServer = false;
	public GameObject newProfWindow;
	public Texture2D defaultTexture;
	public InputField nicknameField;
    public Text loginText;
    /// <summary>
    /// Sent as user join data when the login room is joined; the server can reject it with a
    /// "VersionError" message.
    /// </summary>
    private Dictionary<string,string> joinData = new Dictionary<string, string>();
    /// <summary>
    /// While false, FBAuthUser runs FB.Init first, and login then continues from OnFBInitComplete.
    /// </summary>
    public static bool initedFB = false;
    public MessageBox msgBox;

    public FadeEffect fadeEffect;

	static Dictionary<string, int> avatarIndex;
	static System.Action call_button;

    void Awake()
	{
		if(!initialized)
		{
			initialized = true;
		}
		else
		{
			fadeEffect.FadeOut(null,1f);
		}
		// Keeps the device screen from dimming while this scene runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    // Use this for initialization
	void Start () 
	{
	    // Start runs once per instance, so the "version" key is added once and Dictionary.Add
	    // cannot hit a duplicate key.
	    joinData.Add("version", PlayerPrefsManager.GetVersion());
	    PlayerIO.UseSecureApiRequests = true;
	    Application.runInBackground = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
	    
	}

    /// <summary>
    /// Leaves the overlay up for four seconds so the failure text set just before stays visible,
    /// then returns to NONE, which hides the overlay.
    /// </summary>
    IEnumerator ResetState()
    {
        yield return new WaitForSeconds(4.0f);
        ChangeState(LoginState.NONE);
    }

    void ChangeState(LoginState state)
	{
		// Asking for the current state again does nothing, so the overlay and the panel animation
		// are not retriggered.
		if(state != curState)
		{
			curState = state;
			switch(curState)
			{
				case LoginState.LOGGING_IN:
					uiBlockOverlay.SetActive(true);
					break;
				case LoginState.NONE:
					uiBlockOverlay.SetActive(false);
					break;
				case LoginState.NEW_PROFILE:
					// In the editor the panel animation is skipped, but the overlay is still
					// hidden.
					if(!Application.isEditor)
						newProfWindow.GetComponent<Animator>().Play("OpenLoginPanel");
					uiBlockOverlay.SetActive(false);
					break;
			}
		}
	}

	#region APPLICATION AUTHENTICATION
    
    /// <summary>
    /// Logs in with the guest id and password stored on the device; success continues through
    /// OnAuthSuccess to JoinLoginRoom.
    /// </summary>
    void AuthGuest()
    {
        var values = new Dictionary<string, string>();
        values.Add("username", PlayerPrefsManager.GetGuestId());
        values.Add("password",PlayerPrefsManager.GetGuestPassword());
        PlayerIO.Authenticate(Constants.gameId,
                                   "public",
                                   values,
                                   null,
                                   OnAuthSuccess,
                                   OnAuthFail);
    }

	void FBAuthUser()
	{
		if(!initedFB)
		{
            FB.Init(OnFBInitComplete, OnUnityShown);
		}
        else
		{
            FB.Login(string.Empty, OnFBLogin);
		}
	}


	/// <summary>
	/// Trades the Facebook access token for a Player.IO client; it uses the same success and
	/// failure callbacks as the guest path.
	/// </summary>
	void PlayerIOAuthUser()
	{
		PlayerIO.QuickConnect.FacebookOAuthConnect(Constants.gameId,
		                                           FB.AccessToken,
		                                           string.Empty,
		                                           null,
		                                           OnAuthSuccess,
		                                           OnAuthFail);
	}
	#endregion

	#region JOINING ROOMS
	/// <summary>
	/// Needs Constants.client to be set already, because the join goes through its Multiplayer
	/// service.
	/// </summary>
	void JoinLoginRoom()
	{
			// Create or join the room and get a connection to that room.
			Constants.client.Multiplayer.CreateJoinRoom("$service-room$",	// Room id. If set to null a random roomid is used
			             "LoginRoom",		// The room type started on the server.
			                                    false,                   // Should the room be visible in the lobby?
			                                    null,                       // Room data. This data is returned to lobby list. Variabels can be modifed on the server.
			                                    joinData,       // User join data. This data is used when the server decides if the user is allowed to enter the room.
			                                    OnLoginRJoin,					// Function executed on successful join
			                                    OnLoginRFailed);				// Function executed on join fail
	}
	#endregion
	
	#region UI TRIGGERS
    /// <summary>
    /// Logging out of Facebook first makes FB.IsLoggedIn false, so OnMessageHandler takes its guest
    /// branches for this session.
    /// </summary>
    void BtnGuestLogin()
	{
        if(FB.IsLoggedIn)
        {
            FB.Logout();
        }
        if(PlayerProfile.AnyGuestAccountFound)
        {
            AuthGuest();
            fadeEffect.FadeIn(() => {
                            ChangeState(LoginState.LOGGING_IN);
                        });
        }
        else
        {
            // SendMessage reaches the components on this GameObject, so a BackButtonManager there
            // puts the panel on its Escape stack.
            SendMessage("AddDialogBoxes", "/Canvas/LoginPanel");
            newProfWindow.GetComponent<Animator>().Play("OpenLoginPanel");
        }
	}

	void BtnFBLogin()
	{
        // BLock UI and Show Loader
        loginText.text = "Logging you in...";
        fadeEffect.FadeIn(() => {
                            FBAuthUser();
                            ChangeState(LoginState.LOGGING_IN);
                        });
    }

    /// <summary>
    /// After a successful registration the code goes straight to JoinLoginRoom; on failure it shows
    /// the error and resets after four seconds.
    /// </summary>
    void BtnRegisterNewGuest()
    {
        loginText.text = "Logging you in...";
        fadeEffect.FadeIn(() => {
            GuestRegistration.RegisterNewGuest((result) => {
                if(result)
                {
                    JoinLoginRoom();
                }
                else
                {
                    loginText.text = "Unable to login!";
                    StartCoroutine(ResetState());
                }
            });
            // Runs inside the fade callback, right after registration has started, so the overlay
            // blocks input while the result is pending.
            ChangeState(LoginState.LOGGING_IN);
        });
    }
				
	/// <summary>
	/// BackButtonManager sends this when Escape is pressed and no dialog is open; answering Yes
	/// quits the application.
	/// </summary>
	void BtnBack()
	{
        msgBox.Show("Are you sure?", OnMessageBoxButtonClicked, MessageBoxType.YESNO);
    }

    void OnMessageBoxButtonClicked(MessageBoxResult msgResult)
    {
        if(msgResult == MessageBoxResult.YES)
        {
            Application.Quit();
        }
    }
    #endregion

    #region FB-INIT AND LOGIN CALLBACKS
    private void OnUnityShown( bool isUnityShown )
	{
	}

	/// <summary>
	/// When the SDK already reports a logged-in user after init, the login prompt is skipped.
	/// Player.IO authentication, the picture download and the menu wait then start together.
	/// </summary>
	private void OnFBInitComplete()
	{
		if(FB.IsLoggedIn)
		{
			PlayerIOAuthUser();
            WebImageManager.LoadPicture(FB.UserId, defaultTexture, this, OnImageRetrieved, 128, 128);
			StartCoroutine(LoadMainMenuLevel());
			Debug.Log("userid: "+FB.UserId);
		}	
		else
		{
            FB.Login(string.Empty, OnFBLogin);
		}
    }

	private void OnFBLogin(FBResult result)
	{
        // When the login did not succeed, the result is logged and the state returns to NONE,
        // which unblocks the buttons.
        if (FB.IsLoggedIn)
        {
			PlayerIOAuthUser();
            WebImageManager.LoadPicture(FB.UserId, defaultTexture, this, OnImageRetrieved, 128, 128);
            StartCoroutine(LoadMainMenuLevel());
		}
		else
		{
			Debug.Log(result.Text);
			Debug.Log(result.Error);
			ChangeState(LoginState.NONE);
		}
	}
    #endregion

    #region FB GET METHODS
    /// <summary>
    /// Answers the server's CreateProfile request for Facebook users with their first name and
    /// avatar index -1. If an error comes back, nothing is sent.
    /// </summary>
    private void OnFBProfileReceived(FBResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			Debug.Log(result.Text);
			var jsonMap = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			PlayerProfile.Nickname = jsonMap["first_name"].ToString();
            loginConnection.Send("CreateProfile", PlayerProfile.Nickname, -1);
		}
		else
		{
			Debug.Log(result.Error);
		}
	}
    #endregion

    #region LOGIN CALLBACKS
	/// <summary>
	/// Function will run when image is retrieved
	/// </summary>
	/// <param name="tex">Tex.</param>
	private void OnImageRetrieved(Texture2D tex)
	{
		PlayerProfile.profileTexture2D = tex;
		profilePicFetched = true;
	}

	/// <summary>
	/// The client is stored globally for later rooms. In test mode the server endpoint must be
	/// changed before JoinLoginRoom, because the join uses that setting.
	/// </summary>
	private void OnAuthSuccess(Client client)
	{
	    Constants.client = client;
		if(isTest)
		{
		    client.Multiplayer.DevelopmentServer = new ServerEndpoint("192.168.1.70", 8184);
		}
		JoinLoginRoom();
	}
	
	private void OnAuthFail(PlayerIOError error)
	{
        Debug.Log("Authentication Failed: "+error);
        loginText.text = "Unable to login.";
        StartCoroutine(ResetState());
	}
	#endregion

	#region LOGIN ROOM CALLBACKS
	/// <summary>
	/// Nothing is sent on joining; from here the server drives the flow through the messages
	/// handled in OnMessageHandler.
	/// </summary>
	private void OnLoginRJoin(PlayerIOClient.Connection connection)
	{
		Debug.Log("Connected to login room");
		loginConnection = connection;
		connection.OnMessage += OnMessageHandler;
		connection.OnDisconnect += OnDisconnect;
	}
	
	private void OnLoginRFailed(PlayerIOError error)
	{
        Debug.Log("Failed to connect to login room : "+error);
        loginText.text = "Unable to login.";
        StartCoroutine(ResetState());
	}
	
	/// <summary>
	/// A GotProfile message carries, in order: nickname, coins, exp, hands won, hands played, best
	/// won amount and best hand.
	/// </summary>
	private void OnMessageHandler(object sender, Message message)
	{
        Debug.Log(message.ToString());
        switch(message.Type)
		{
			case "GotProfile":
                // Facebook users do not navigate here; LoadMainMenuLevel moves on once this
                // message and the picture have both arrived.
                if(FB.IsLoggedIn) // for facebook login users
                {
                    PlayerProfile.Nickname = message.GetString(0);
                    PlayerProfile.Coins = message.GetInt(1);
                    PlayerProfile.Exp = message.GetInt(2);
                    PlayerProfile.HandWon = message.GetInt(3);
                    PlayerProfile.HandPlayed = message.GetInt(4);
                    PlayerProfile.BestWonAmount = message.GetInt(5);
                    PlayerProfile.BestHand = message.GetString(6);
                }else{
					PlayerProfile.Nickname = message.GetString(0);
					PlayerProfile.Coins = message.GetInt(1);
					PlayerProfile.Exp = message.GetInt(2);
					PlayerProfile.HandWon = message.GetInt(3);
					PlayerProfile.HandPlayed = message.GetInt(4);
					PlayerProfile.BestWonAmount = message.GetInt(5);
					PlayerProfile.BestHand = message.GetString(6);
                    // Guests have no downloaded picture, so the avatar texture for their stored
                    // index is used and they go straight to the menu.
                    PlayerProfile.profileTexture2D = AvatarManager.GetAvatatrTexture(PlayerProfile.AvatarIndex);
                    profilePicFetched = true;
                    GoToMainMenu();
                }
				dataFetchedFromServer = true;
				// The login room is needed only to fetch the profile, so the connection is closed
				// once data has arrived.
				loginConnection.Disconnect();
				break;
			case "CreateProfile":
                Debug.Log("Create Profile");
                // Facebook users get their nickname from the Graph API first, and the reply is
                // sent from OnFBProfileReceived.
                if(FB.IsLoggedIn) // for facebook login users
                {
                    FB.API("/me?fields=id,first_name", Facebook.HttpMethod.GET, OnFBProfileReceived);
                }
                else{
                    loginConnection.Send("CreateProfile", PlayerProfile.Nickname,PlayerProfile.AvatarIndex);
                }
				break;
			case "VersionError":
                loginText.text = "Please update your game.";
                // The connection stays open; only the message is shown, and the overlay is cleared
                // after four seconds.
                StartCoroutine(ResetState());
				break;
			case "NoProfile":
				Debug.Log("No Profile");
				break;
		}
	}

    void OnDisconnect(object sender, string reason)
    {
		
	}
	#endregion

	#region LEVEL-LOADING CALLBACKS
    void GoToMainMenu()
    {
		fadeEffect.FadeIn(()=>{
            LevelManager.LoadLevel("MainMenu");
        });
    }

	/// <summary>
	/// Polls once per frame and goes on only when both flags are true, whichever of them arrives
	/// last.
	/// </summary>
	private IEnumerator LoadMainMenuLevel()
	{
		// We load the main menu after checking we have the user's profile picture
		while(!(profilePicFetched && dataFetchedFromServer)) 
			yield return null;
		
		GoToMainMenu();
	}
	#endregion
}
