/*
 * Thin static wrappers around the Soomla store that cover initialization with the game's asset
 * list, buying, control of the background billing service, consuming and price lookup.
 */
using Soomla.Store;

public class StoreManager {

	public static void InitializeStore() {
		SoomlaStore.Initialize(new TeenPattiStoreAssets());
	}

	public static void PurchaseItem(string itemId) {
		 StoreInventory.BuyItem(itemId);
	}

	public static void OpenStore() {
		SoomlaStore.StartIabServiceInBg();
	}

	public static void CloseStore() {
		SoomlaStore.StopIabServiceInBg();
	}

	public static void ConsumeProduct(string itemId) {
		if (StoreInventory.GetItemBalance(itemId) > 0) {
			StoreInventory.TakeItem(itemId, 0);
		}
	}

	/// <summary>
	/// Prefers the market's localized price string and falls back to formatting the item's price.
	/// The id must name a market-purchased item, or the as casts yield null and the member access
	/// throws.
	/// </summary>
	public static string GetMarketPrice(string itemId) {
		PurchaseWithMarket purchaseType = (StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem).PurchaseType as PurchaseWithMarket;
		if (!string.IsNullOrEmpty(purchaseType.MarketItem.MarketPriceAndCurrency)) {
			return purchaseType.MarketItem.MarketPriceAndCurrency;
		}
		return Constants.CurrencyString(purchaseType.MarketItem.Price);
	}
}
