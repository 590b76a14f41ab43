/*
 * Creates a guest account in three network steps. It authenticates with the "guestregister"
 * connection, then joins a service room whose "GuestID" message carries the new user name, then
 * authenticates with the "public" connection in register mode using that name and a random
 * password. All state is static, so one registration runs at a time, and a new call to
 * RegisterNewGuest replaces the callback and resets both retry counters. The callback gets true
 * once the account exists and its credentials are stored in PlayerProfile. It gets false after
 * three failed authentications, a failed room join or an "Error" message.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using PlayerIOClient;
using UnityEngine;

public class GuestRegistration
{
	private static Client basicAuthClient;
	private static Connection basicAuthConnection;

	/// <summary>
	/// Every ending path reports through this, so RegisterNewGuest must run before any handler
	/// fires, or the call hits null.
	/// </summary>
	private static System.Action<bool> postRegisterCB = null;

	/// <summary>
	/// Each counter allows two retries: failures 1 and 2 retry, and on failure 3 the count is 3
	/// &gt; 2, so the callback gets false.
	/// </summary>
	private static int guestRetryCount = 0;
	private static int registerRetryCount = 0;

	private static string userId;
	private static string password;

	public static void RegisterNewGuest(System.Action<bool> callback)
	{
		guestRetryCount = 0;
		registerRetryCount = 0;
		postRegisterCB = callback;

		Dictionary<string, string> connectionData = new Dictionary<string, string>
		{ {"userId", "guest"} };

		PlayerIO.Authenticate(Constants.gameId, "guestregister", connectionData, null, OnAuthSuccess, OnAuthFail);
	}

	private static void JoinGuestIDRoom()
	{
		basicAuthClient.Multiplayer.CreateJoinRoom("$service-room$", "GuestIDRoom", false, null, null, OnGuestRJoin, OnGuestRFail);
	}

	private static void CreateAccount()
	{
		Dictionary<string, string> connectionData = new Dictionary<string, string>
		{
			{"register", "true"},
			{"username", userId},
			{"password", password}
		};

		PlayerIO.Authenticate(Constants.gameId, "public", connectionData, null, OnRegisterSuccess, OnRegisterFail);
	}

	private static void OnAuthSuccess(Client c)
	{
		basicAuthClient = c;
		JoinGuestIDRoom();
	}

	private static void OnAuthFail(PlayerIOError error)
	{
		Debug.Log("Failed to join BasicAuth : " + error.Message);
		guestRetryCount++;
		if (guestRetryCount > 2)
		{
			postRegisterCB(false);
		}
		else
		{
			// Retries the authentication alone; RegisterNewGuest would reset guestRetryCount.
			PlayerIO.Authenticate(Constants.gameId, "guestregister", new Dictionary<string, string> { {"userId", "guest"} }, null, OnAuthSuccess, OnAuthFail);
		}
	}

	private static void OnGuestRJoin(Connection connection)
	{
		Debug.Log("Connected to guest ID room");
		basicAuthConnection = connection;
		basicAuthConnection.AddOnMessage(OnMessageHandler);
	}

	private static void OnGuestRFail(PlayerIOError error)
	{
		Debug.Log("Failed to join GuestID room : " + error.Message);
		postRegisterCB(false);
	}

	private static void OnRegisterSuccess(Client c)
	{
		PlayerProfile.GuestId = userId;
		PlayerProfile.GuestAccountPassword = password;
		PlayerProfile.AnyGuestAccountFound = true;

		Constants.client = c;
		postRegisterCB(true);
	}

	private static void OnRegisterFail(PlayerIOError error)
	{
		Debug.Log("Failed to Register : " + error.Message);

		registerRetryCount++;
		if (registerRetryCount > 2)
		{
			postRegisterCB(false);
		}
		else
		{
			CreateAccount();
		}
	}

	private static void OnMessageHandler(object sender, Message message)
	{
		switch (message.Type)
		{
			case "GuestID":
				//Setup registration credentials
				password = RandomString();
				userId = message.GetString(0);

				//Disconnect from auth room
				basicAuthConnection.Disconnect();

				//Create new Account with the Id
				CreateAccount();
				break;
			case "Error":
				Debug.Log("GuestID Room returned error");
				basicAuthConnection.Disconnect();
				basicAuthClient.Logout();
				postRegisterCB(false);
				break;
		}
	}

	private static string RandomString()
	{
		string validChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		StringBuilder res = new StringBuilder();
		byte[] randomBytes = new byte[8];
		new RNGCryptoServiceProvider().GetBytes(randomBytes);
		for (int i = 0; i < 8; i++)
		{
			// Each random byte is mapped by remainder into the 36 characters, e.g. byte 200 gives
			// 200 % 36 = 20, which is 'U'.
			res.Append(validChars[randomBytes[i] % validChars.Length]);
		}
		return res.ToString();
	}
}
