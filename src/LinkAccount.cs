/*
 * Links the current guest account to Facebook. The button logs into Facebook, initialising the SDK
 * first if the flag is false, then joins "AccountLinkRoom" with the Facebook id and waits for a
 * "MergeToken" message. That message logs out the current client, re-authenticates with the
 * Facebook access token and joins the room again as the login connection. Server replies drive the
 * rest: "LinkProfile" sends the guest id and merge token, "ExistingUser" fetches the Facebook
 * first name before finishing, "Success" finishes, and "Error" shows the text. Both room
 * connections feed the same message handler.
 */
using Facebook;
using PlayerIOClient;
using System.Collections.Generic;
using TeenPattiUI;
using UnityEngine;
using UnityEngine.UI;

public class LinkAccount : MonoBehaviour
{
	public bool isTest;
	public Texture2D defaultProfilePic;
	public MessageBox msgBox;
	public bool canceled;
	/// <summary>
	/// Set by "ExistingUser". It makes the profile callback finish linking instead of sending a
	/// "LinkProfile" message.
	/// </summary>
	private bool existingUser;

	private Connection loginConnection;
	public static bool initedFB = false;

	/// <summary>
	/// Holds the token from the merge room until the login room asks for "LinkProfile". It is empty
	/// before then.
	/// </summary>
	private string mergeToken = string.Empty;
	private Connection mergeRoomConn;

	private void Start()
	{
	}

	private void FBAuthUser()
	{
		if (!initedFB)
		{
			FB.Init(OnFBInitComplete, OnUnityShown);
		}
		else
		{
			FB.Login(string.Empty, OnFBLogin);
		}
	}

	private void GetMergeToken()
	{
		Dictionary<string, string> joinData = new Dictionary<string, string> { { "fbId", FB.UserId } };
		RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "AccountLinkRoom", false, null, joinData, OnMergeJoined, OnMergeFailed);
	}

	private void PlayerIOAuthUser()
	{
		PlayerIO.QuickConnect.FacebookOAuthConnect(Constants.gameId, FB.AccessToken, string.Empty, null, OnAuthSuccess, OnAuthFail);
	}

	private void JoinLoginRoom()
	{
		RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "AccountLinkRoom", false, null, null, OnLoginRJoin, OnLoginRFailed);
	}

	#region FB

	private void OnUnityShown(bool isUnityShown)
	{
	}

	private void OnFBInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			GetMergeToken();
		}
		else
		{
			FB.Login(string.Empty, OnFBLogin);
		}
	}

	private void OnFBLogin(FBResult result)
	{
		if (FB.IsLoggedIn)
		{
			GetMergeToken();
		}
		else
		{
			msgBox.Hide();
		}
	}

	private void OnFBProfileReceived(FBResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			Debug.Log(result.Text);
			msgBox.HideCloseButton();
			IDictionary<string, object> data = Facebook.MiniJSON.Json.Deserialize(result.Text) as IDictionary<string, object>;
			PlayerProfile.Nickname = data["first_name"].ToString();

			//Load Player profile picture
			WebImageManager.LoadPicture(FB.UserId, defaultProfilePic, this, OnImageRetrieved, 128, 128);

			if (!existingUser)
			{
				// This path sends the nickname where the "LinkProfile" reply case sends the merge
				// token.
				loginConnection.Send("LinkProfile", PlayerPrefsManager.GetGuestId(), PlayerProfile.Nickname);
			}
			else
			{
				CompleteAccountLinking(false);
			}
		}
		else
		{
			msgBox.Show(result.Error);
		}
	}

	private void OnImageRetrieved(Texture2D tex)
	{
		PlayerProfile.profileTexture2D = tex;
	}

	#endregion FB

	#region Connection

	private void OnMergeJoined(Connection connection)
	{
		mergeRoomConn = connection;
		mergeRoomConn.AddOnMessage(OnMessageHandler);
	}

	private void OnMergeFailed(PlayerIOError error)
	{
		msgBox.Show("Can't connect to server.");
	}

	private void OnAuthSuccess(Client client)
	{
		Constants.client = client;

		if (isTest)
		{
			// Debug local ip address should be changed for debugging
			client.Multiplayer.DevelopmentServer = new ServerEndpoint("192.168.1.70", 8184);
		}

		JoinLoginRoom();
	}

	private void OnAuthFail(PlayerIOError error)
	{
		msgBox.Show("Please check your internet connection.");
	}

	private void OnLoginRJoin(Connection connection)
	{
		Debug.Log("Connected to login room");
		loginConnection = connection;
		connection.AddOnMessage(OnMessageHandler);
	}

	private void OnLoginRFailed(PlayerIOError error)
	{
		Debug.Log("Failed to connect to login room : " + error);
		msgBox.Show("Can't connect to server.");
	}

	private void OnMessageHandler(object sender, Message message)
	{
		Debug.Log(message.ToString());
		switch (message.Type)
		{
			case "MergeToken":
				mergeToken = message.GetString(0);
				// The handler is removed before disconnecting so the merge room delivers no more
				// messages. The client is logged out because the new authentication replaces
				// Constants.client.
				mergeRoomConn.OnMessage -= OnMessageHandler;
				mergeRoomConn.Disconnect();
				Constants.client.Logout();
				PlayerIOAuthUser();
				break;

			case "LinkProfile":
				if (FB.IsLoggedIn)
				{
					loginConnection.Send("LinkProfile", PlayerPrefsManager.GetGuestId(), mergeToken);
				}
				break;

			case "Success":
				CompleteAccountLinking(true);
				break;

			case "ExistingUser":
				if (FB.IsLoggedIn)
				{
					existingUser = true;
					FB.API("/me?fields=id,first_name", HttpMethod.GET, OnFBProfileReceived);
				}
				break;

			case "Error":
				msgBox.Show(message.GetString(0), null, MessageBoxType.NONE, true);
				break;
		}
	}

	private void DisableFacebookButton()
	{
		GameObject buttonPanels = GameObject.Find("Canvas/BottomPanel/Button Panel");
		buttonPanels.transform.GetChild(1).gameObject.SetActive(false);
	}

	private void CompleteAccountLinking(bool clearProfile)
	{
		// Reaches any component on the main camera with an UpdatePlayerData method, such as the
		// lobby refresh.
		Camera.main.SendMessage("UpdatePlayerData");
		// Only the "Success" path clears the guest flag. The existing-user path keeps it.
		if (clearProfile)
		{
			PlayerProfile.AnyGuestAccountFound = false;
		}
		DisableFacebookButton();
		msgBox.Hide();
		loginConnection.OnMessage -= OnMessageHandler;
		loginConnection.Disconnect();
	}

	#endregion Connection

	#region UISetup

	public void BtnFacebookLogin()
	{
		msgBox.Show("Logging you in...", null, MessageBoxType.WAIT);
		FBAuthUser();
	}

	public void BtnClose()
	{
		if (FB.IsLoggedIn)
		{
			// The Facebook session ends on close so the next attempt starts a fresh login.
			FB.Logout();
		}
		msgBox.Hide();
	}

	#endregion UISetup
}
