// Stand-in for SOOMLA Store (Soomla.Store) and Soomla.CoreEvents: store assets, inventory and
// market events. Every purchase answers unpaid (cancelled); only a test's own call may set
// StoreInventory.StandInPaid, and then the market sends a signed receipt.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Soomla
{
	public class CoreEvents : MonoBehaviour { }
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string Name { get; private set; }
		public string Description { get; private set; }
		public string ItemId { get; private set; }
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }
	}

	public abstract class PurchaseType { }

	public class MarketItem
	{
		public string ProductId { get; private set; }
		public double Price { get; private set; }
		/// <summary>
		/// Empty: no platform store returns localized prices here.
		/// </summary>
		public string MarketPriceAndCurrency { get { return string.Empty; } }
		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem { get; private set; }
		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType { get; private set; }
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public abstract class VirtualCurrency : VirtualItem
	{
		protected VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class VirtualCurrencyPack : PurchasableVirtualItem
	{
		protected VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory
	{
		public string Name { get; private set; }
		public List<string> GoodItemIds { get; private set; }
		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public static class StoreInfo
	{
		internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (!items.TryGetValue(itemId, out item)) throw new KeyNotFoundException("Couldn't find a VirtualItem with itemId: " + itemId);
			return item;
		}
	}

	public static class SoomlaStore
	{
		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.items.Clear();
			foreach (VirtualItem item in storeAssets.GetCurrencies()) StoreInfo.items[item.ItemId] = item;
			foreach (VirtualItem item in storeAssets.GetGoods()) StoreInfo.items[item.ItemId] = item;
			foreach (VirtualItem item in storeAssets.GetCurrencyPacks()) StoreInfo.items[item.ItemId] = item;
			Engine.Post(() => { if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized(); });
			return true;
		}

		public static void StartIabServiceInBg() { }
		public static void StopIabServiceInBg() { }
	}

	public static class StoreInventory
	{
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
		static int orders;

		/// <summary>
		/// Whether the next purchases are paid. Only a test's own call may set it.
		/// </summary>
		public static bool StandInPaid;

		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			if (StoreEvents.OnMarketPurchaseStarted != null) StoreEvents.OnMarketPurchaseStarted(pvi);
			bool paid = StandInPaid;
			Engine.Post(() =>
			{
				if (!paid)
				{
					if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(pvi);
					return;
				}
				balances[itemId] = GetItemBalance(itemId) + 1;
				string receipt = JsonSerializer.Serialize(new Dictionary<string, string> {
					{ "orderId", "standin." + (++orders) }, { "productId", ((PurchaseWithMarket)pvi.PurchaseType).MarketItem.ProductId }, { "purchaseToken", Guid.NewGuid().ToString("N") } });
				Dictionary<string, string> extra = new Dictionary<string, string> { { "originalJson", receipt }, { "signature", PlayerIOClient.Server.Sign(receipt) } };
				if (StoreEvents.OnMarketPurchase != null) StoreEvents.OnMarketPurchase(pvi, string.Empty, extra);
			});
		}

		public static int GetItemBalance(string itemId)
		{
			int balance;
			return balances.TryGetValue(itemId, out balance) ? balance : 0;
		}

		public static void TakeItem(string itemId, int amount)
		{
			balances[itemId] = Math.Max(0, GetItemBalance(itemId) - amount);
		}
	}

	public class StoreEvents : MonoBehaviour
	{
		public static Action OnSoomlaStoreInitialized;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action OnRestoreTransactionsStarted;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action<string> OnUnexpectedErrorInStore;
	}
}
