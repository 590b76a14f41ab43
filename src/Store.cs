/*
 * Drives the in-app store screen: it connects to a purchase room through TeenPattiStoreInterface,
 * starts market purchases and sends each purchase's receipt and signature to the server, which
 * replies with the player's new coin total. The static isPurchasing flag is set when a purchase
 * starts and cleared on cancel, failure or server reply, and it blocks leaving the screen in the
 * meantime. Start fills in prices from the store, and the callbacks and message handler are
 * removed before the game returns to the main menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;

public class Store : MonoBehaviour {

	public static bool isPurchasing = false;
	public TeenPattiUI.MessageBox msgBox;
	public FadeEffect fadeEffect;
	public GameObject initializePanel;
	public Text[] itemPriceLabels;

	Connection connection;
	bool connectedToPurchaseRoom = false;
	/// <summary>
	/// Holds the product id from the purchase callback until the server replies, and is then
	/// consumed.
	/// </summary>
	string consumeProduct = string.Empty;

	// Use this for initialization
	void Awake () {
		isPurchasing = false;
		AddCallbacks();

		// Reuses the connection kept by the persistent interface if an earlier visit already
		// joined the room; otherwise joins and waits for OnPurchaseRoomJoined.
		if (TeenPattiStoreInterface._instance.connection == null) {
			TeenPattiStoreInterface._instance.JoinPurchaseRoom ();
		} else {
			OnPurchaseRoomJoined(TeenPattiStoreInterface._instance.connection);
		}
	}

	void Start() {
		SetItemsPrice();
		fadeEffect.FadeOut(() => { });
	}
		
	void OnDestroy() {
		if (connection != null) {
			if (connection.Connected) {
				connection.OnMessage -= OnMessageHandler;
			}
		}
	}

	void AddCallbacks() {
		TeenPattiStoreInterface._instance.onPurchaseRoomJoined += OnPurchaseRoomJoined;
		TeenPattiStoreInterface._instance.onPurchaseRoomJoinFailed += OnPurchaseRoomJoinFailed;
	}

	void RemoveCallbacks() {
		TeenPattiStoreInterface._instance.onPurchaseRoomJoined -= OnPurchaseRoomJoined;
		TeenPattiStoreInterface._instance.onPurchaseRoomJoinFailed -= OnPurchaseRoomJoinFailed;
	}

	public void BtnBack() {
		if (isPurchasing) {
			return;
		}

		if (connection != null) {
			connection.OnMessage -= OnMessageHandler;
		}

		RemoveCallbacks();

		fadeEffect.FadeIn(() => {
			LevelManager.LoadLevel("MainMenu");
		});


	}

	public void BtnPurchaseProduct(int itemIndex) {

		msgBox.Show("Processing...", null, TeenPattiUI.MessageBoxType.WAIT, false);
		isPurchasing = true;

		// The item index selects from Constants._ItemIds; the callback fires from the interface's
		// market events.
		TeenPattiStoreInterface._instance.BuyItem(Constants._ItemIds[itemIndex], (productId, purchaseState, data) => {

			switch(purchaseState) {
			case PurchaseStatus.PURCHASED:
				consumeProduct = productId;
				// data["originalJson"], data["signature"]
				SendPurchasedItemToServer(data["originalJson"], data["signature"]);
				break;
			case PurchaseStatus.CANCELED:
				msgBox.Show("Purchase Cancelled", null, TeenPattiUI.MessageBoxType.NONE, false);
				isPurchasing = false;
				break;
			case PurchaseStatus.FAILED:
				msgBox.Show("Purchase Failed", null, TeenPattiUI.MessageBoxType.NONE, false);
				isPurchasing = false;
				break;
			}
		});
	}

	public void BtnFreeCoins() {
	}

	void OnMessageHandler(object sender, Message msg) {
		switch(msg.Type) {
		case "Status":
			OnResponseFromServer(msg.GetInt(0), msg.GetBoolean(1));
				break;
		}
	}

	void SetMessageToInitializePanel(string msg) {
		// The message goes into the Text on the panel's second child.
		initializePanel.transform.GetChild(1).GetComponent<Text>().text = msg;
	}

	void OnPurchaseRoomJoined(Connection conn) {
		this.connection = conn;
		this.connection.OnMessage += OnMessageHandler;
		connectedToPurchaseRoom = true;
		initializePanel.SetActive(false);
	}

	void OnPurchaseRoomJoinFailed(PlayerIOError playerIOError) {
		SetMessageToInitializePanel("Can't Connect to Store! Try again later");
	}

	/// <summary>
	/// Coins is the new total, so the purchased amount is the difference: 150000 from the server
	/// with 50000 held locally shows 100000. The product is consumed whether or not the server
	/// accepted it.
	/// </summary>
	void OnResponseFromServer(int coins, bool status) {
		if (status) {
			int coinsPurchased = coins - PlayerProfile.Coins;
			PlayerProfile.Coins = coins;
			msgBox.Show(Constants.CurrencyString(coinsPurchased) + " Purchased", null, TeenPattiUI.MessageBoxType.NONE, false);
			isPurchasing = false;
		} else {
			msgBox.Show("Purcahse Failed", null, TeenPattiUI.MessageBoxType.NONE, false);
			isPurchasing = false;
		}
		TeenPattiStoreInterface._instance.ConsumeProduct(consumeProduct);
	}

	void SendPurchasedItemToServer(string receipt, string sig) {
		connection.Send("Bought", receipt, sig);
	}

	void SetItemsPrice() {
		// Needs at least as many price labels as there are item ids.
		for (int i = 0; i < Constants._ItemIds.Length; i++) {
			itemPriceLabels[i].text = TeenPattiStoreInterface._instance.GetItemPrice(Constants._ItemIds[i]);
		}
	}

}
