/*
 * Runs the daily reward popup. Joining a shared service room opens the panel, and the stored
 * reward string "a:b:c" fills three amounts. Picking a chest sends RewardRecieved to the server,
 * marks the reward taken in PlayerProfile, disconnects, credits the chosen coins and hides the
 * reward button. The static connection is reused while it is still connected. isOpen lets
 * ToggelRewardWindow decide whether to join or close.
 */
using System;
using UnityEngine;
using PlayerIOClient;

public class DailyReward : MonoBehaviour
{
	/// <summary>
	/// Static, so one connection is shared by all instances; it is cleared after a reward is
	/// claimed.
	/// </summary>
	public static PlayerIOClient.Connection connection;
	public static DailyReward _instance = null;
	public PopUp popUp;
	public TeenPattiUI.MessageBox msgBox;

	private int[] rewards = new int[3];
	private bool isOpen;

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}

		// The reward button appears only when a reward string exists and has not been claimed.
		if (!PlayerProfile.RewardRecieved && !string.IsNullOrEmpty(PlayerProfile.reward))
		{
			ActivateTheRewardButton();
		}
	}

    // Use this for initialization
	void Start ()
    {
	    
	}

    void OnDestroyed()
    {
        _instance = null;
    }

	public void JoinRewardRoom ()
	{
		if (connection == null || !connection.Connected)
		{
			// The success callback checks this != null because the component may be destroyed
			// before the room connects.
			RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "DailyRewardRoom", false, null, null, (Connection con) =>
				{
					if (this != null)
					{
						connection = con;
						connection.OnMessage += OnMessageHandler;
						popUp.OpenPanel();
						isOpen = true;
					}
				}, (PlayerIOError value) =>
				{
		            isOpen = false;
				});
		}
		else if (connection.Connected)
		{
			popUp.OpenPanel(false);
			isOpen = true;
		}

		// This runs straight away, before the asynchronous join finishes, so the amounts are ready
		// when a chest is picked.
		SetReward(PlayerProfile.reward);
	}

	public void ToggelRewardWindow ()
	{
		if (!isOpen)
		{
			JoinRewardRoom();
		}
		else
		{
			popUp.ClosePanel();
			ActivateTheRewardButton();
            isOpen = false;
		}
	}

	public void SetReward (string rewardString)
	{
		// For example, "100:500:1000" gives rewards {100, 500, 1000}. The string needs at least
		// three parts, and a part that fails to parse becomes 0.
		string[] components = rewardString.Split(':');
		int.TryParse(components[0], out rewards[0]);
		int.TryParse(components[1], out rewards[1]);
		int.TryParse(components[2], out rewards[2]);
	}

	public void Btn_TreassureBox(int index)
	{
		connection.Send("RewardRecieved", PlayerProfile.UniqueId, index);
		PlayerProfile.RewardRecieved = true;
		PlayerProfile.reward = string.Empty;
		ShowSelectedReward(index);
		DisableTheRewardButton();
	}

	/// <summary>
	/// Disconnecting first makes a later JoinRewardRoom reconnect. Because isOpen is still true,
	/// the toggle closes the panel.
	/// </summary>
	void ShowSelectedReward(int rewardIndex)
	{
		connection.Disconnect();
		connection = null;
		ToggelRewardWindow();
		msgBox.Show(string.Format("Congratulation\n You Earn {0}", Constants.CurrencyString(rewards[rewardIndex])), null, TeenPattiUI.MessageBoxType.NONE, true);
		PlayerProfile.Coins += rewards[rewardIndex];
		Camera.main.gameObject.SendMessage("SetPlayerDetails");
	}

	void OnMessageHandler(object sender, Message msg) {
		switch (msg.Type)
		{
			case "Success":
				DisableTheRewardButton();
				break;
			case "Failed":
				break;
		}
	}

	void ActivateTheRewardButton ()
	{
		if (!PlayerProfile.RewardRecieved)
		{
			// The reward button is taken to be the first child under this UI path.
			var container = GameObject.Find("Canvas/BottomPanel/Button Panel");
			container.transform.GetChild(0).gameObject.SetActive(true);
	        isOpen = false;
		}
	}

	void DisableTheRewardButton ()
	{
		if (PlayerProfile.RewardRecieved)
		{
			var container = GameObject.Find("Canvas/BottomPanel/Button Panel");
			container.transform.GetChild(0).gameObject.SetActive(false);
	        isOpen = false;
		}
	}
}
