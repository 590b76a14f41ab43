/*
 * Connects the game to the Soomla store and to the server room used for purchase checks, as a
 * persistent singleton reached through _instance. Start registers the Soomla event handlers before
 * it initializes the store, so a handler is in place when initialization reports. Market purchase
 * events are turned into calls to a single stored callback with a PURCHASED, CANCELED or FAILED
 * status. Room join results are kept in connection and passed on to whoever subscribed to
 * onPurchaseRoomJoined or onPurchaseRoomJoinFailed.
 */
using System;
using UnityEngine;
using Soomla.Store;
using PlayerIOClient;
using System.Collections.Generic;

public class TeenPattiStoreInterface : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged but still survive
	/// scene loads.
	/// </summary>
	public static TeenPattiStoreInterface _instance;

	/// <summary>
	/// Holds one callback: each BuyItem replaces it, and it is not cleared after a result, so later
	/// store events still reach the last caller.
	/// </summary>
	Action<string, PurchaseStatus, Dictionary<string, string>> purchaseCallback;

	public Action<Connection> onPurchaseRoomJoined;
	public Action<PlayerIOError> onPurchaseRoomJoinFailed;

	/// <summary>
	/// Kept after a successful join so a screen opened later can reuse the room instead of joining
	/// again.
	/// </summary>
	public Connection connection;

	void Awake() {
		if (_instance == null) {
			_instance = this;
		}
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		InitializeStore();
	}

	/// <summary>
	/// Disconnects the connection only if it is live, then detaches every Soomla handler added in
	/// AssignEventsListener.
	/// </summary>
	void OnDestroy() {
		if (connection != null) {
			if (connection.Connected) {
				connection.Disconnect();
			}
		}
		RemoveEventsListener();
	}

	public void InitializeStore() {
		AssignEventsListener();
		StoreManager.InitializeStore();
	}

	public void JoinPurchaseRoom() {

		RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "PaymentRoom", false, null, null, OnPurchaseRoomJoined, OnPurchaseRoomJoinFailed);
	}

	/// <summary>
	/// An event raised during the purchase call itself would still see the previous callback,
	/// because the new one is stored afterwards.
	/// </summary>
	public void BuyItem(string itemId, Action<string, PurchaseStatus, Dictionary<string, string>> callback = null) {
		StoreManager.PurchaseItem(itemId);
		purchaseCallback = callback;
	}

	public void CloseStore() {
		StoreManager.CloseStore();
	}

	public void OpenStore() {
		StoreManager.OpenStore();
	}

	public string GetItemPrice(string productId) {
		return StoreManager.GetMarketPrice(productId);
	}

	public void ConsumeProduct(string itemId) {
		StoreManager.ConsumeProduct(itemId);
	}	

	#region 

	public void AssignEventsListener() {
		// Market events are triggered by any store. These refer to Purchases and Refunds of Virtual Items
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnMarketRefund += OnMarketRefund;

		// Store Restore events
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;

		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
	}

	public void RemoveEventsListener() {
		// Market events are triggered by any store. These refer to Purchases and Refunds of Virtual Items
		StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnMarketRefund -= OnMarketRefund;

		// Store Restore events
		StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;

		StoreEvents.OnUnexpectedErrorInStore -= OnUnexpectedErrorInStore;
	}

	#endregion

	#region Soomla Callback Events

	void OnSoomlaStoreInitialized() {
		EditorDebug.Log("Store Initialized");
	}

	void OnMarketPurchaseStarted(PurchasableVirtualItem pvi) {
		EditorDebug.Log("Market purchase started");
	}


	/// <summary>
	/// Passes the market's extra data on unchanged; Store reads its originalJson and signature
	/// entries. Every entry is also logged.
	/// </summary>
	void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		if (purchaseCallback != null) {
			purchaseCallback(pvi.ItemId, PurchaseStatus.PURCHASED, extra);
		}

		foreach(KeyValuePair<string, string> entry in extra) {
			Debug.Log("Result\n");
			Debug.Log("Key: " + entry.Key + "Value: " + entry.Value);
		}
		EditorDebug.Log("Purchase Token: " + payload);
	}

	void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
		EditorDebug.Log("Market purchase cancelled");
		if (purchaseCallback != null) {
			// Cancel and store error send an empty id and null data, so callbacks must not read
			// the dictionary for these statuses.
			purchaseCallback(string.Empty, PurchaseStatus.CANCELED, null);
		}
	}

	void OnUnexpectedErrorInStore(string error) {
		if (purchaseCallback != null) {
			purchaseCallback(string.Empty, PurchaseStatus.FAILED, null);
		}
	}

	void OnMarketRefund(PurchasableVirtualItem pvi) {
		EditorDebug.Log("Market refund");
	}

	void OnRestoreTransactionsStarted() {
		EditorDebug.Log("Market restore transactions started");
	}

	void OnRestoreTransactionsFinished(bool success) {
		EditorDebug.Log("Market restore transactions finished");
	}

	#endregion

	#region PlayerIO Room Join Events

	/// <summary>
	/// Stores the connection before notifying, so subscribers and later screens see the same one.
	/// </summary>
	void OnPurchaseRoomJoined(Connection conn) {
		this.connection = conn;
		if (onPurchaseRoomJoined != null) {
			onPurchaseRoomJoined(conn);
		}
	}

	void OnPurchaseRoomJoinFailed(PlayerIOError playerIOError) {
		if (onPurchaseRoomJoinFailed != null) {
			onPurchaseRoomJoinFailed(playerIOError);
		}
	}
	#endregion
}
