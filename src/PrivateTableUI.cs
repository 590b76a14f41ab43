/*
 * Lets the player create or join a private table by code. Creating picks a random eight-character
 * code, creates the room, then joins it as creator; joining uses the typed code. Either success
 * closes the panel, stores the connection in Game and fades into the PrivateRoom level. Failures
 * hide the blocking overlay and show a message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;
using System.Linq;
using TeenPattiUI;

public class PrivateTableUI : MonoBehaviour
{
	public GameObject manager;
	public MessageBox msgBox;
	public PopUp popUp;
	public InputField inputField;
	public Text errorText;
	public FadeEffect fadeEffect;
	public GameObject uiOverlay;

	public void BtnShowPrivateTablePanel ()
	{
		popUp.OpenPanel();
	}

	public void BtnHidePrivateTablePanel ()
	{
		popUp.ClosePanel();
	}

	public void BtnCreateRoom ()
	{
		var roomCode = RandomString();
		// The overlay stays up until a failure callback hides it; on success the scene changes
		// instead.
		uiOverlay.SetActive(true);

		RoomManager.CreateRoom(Constants.client, roomCode, "Private Room", false, null, OnRoomCreated, OnRoomCreateFailed);
	}

	public void BtnJoinRoom ()
	{
		if (inputField.text.Length <= 0)
		{
			msgBox.Show("Please enter a valid code.", null, MessageBoxType.NONE, true);
		}
		else
		{
			uiOverlay.SetActive(true);
			RoomManager.JoinRoom(Constants.client, inputField.text, null, OnRoomJoin, OnRoomJoinFailed);
		}
	}

	string RandomString()
	{
		// Each of the eight picks takes one of these 36 characters, giving codes such as
		// "A7Q0ZK3M".
		var chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        var random = new System.Random();
        return new string(
           Enumerable.Repeat(chars, 8)
                     .Select(s => s[random.Next(s.Length)])
                     .ToArray());
	}

	void OnRoomCreated (string roomId)
	{
		Game.roomId = roomId;
		Game.isCreater = true;
		RoomManager.JoinRoom(Constants.client, roomId, null, OnRoomJoin, OnRoomJoinFailed);
	}

	void OnRoomJoin(Connection connection)
	{
		BtnHidePrivateTablePanel();
		Game.gameConnection = connection;
		fadeEffect.FadeIn(() => LevelManager.LoadLevel("PrivateRoom"), null, 0.8f); 
	}

	void OnRoomCreateFailed(PlayerIOError playerIOError)
	{
		uiOverlay.SetActive(false);
		msgBox.Show("Please check your internet connection.");
	}

	void OnRoomJoinFailed(PlayerIOError playerIOError)
	{
		uiOverlay.SetActive(false);
		switch (playerIOError.ErrorCode)
		{
			case ErrorCode.RoomIsFull:
				msgBox.Show("Room is full.");
				break;
			case ErrorCode.UnknownRoom:
				msgBox.Show("Please enter a valid code.");
				break;
			// UnknownServerType shows the same message as the default case.
			case ErrorCode.UnknownServerType:
			default:
				msgBox.Show("Can't connect to server.");
				break;
			
		}
	}
}
