using System.Collections.Generic;

namespace Soomla.Store {

	/// <summary>
	/// Declares the coin packs to SOOMLA; item ids are what the game passes to BuyItem, product ids
	/// are what the platform store sells.
	/// </summary>
	public class TeenPattiStoreAssets : IStoreAssets {

		// Coin Pack Unity IAI IDs
		private const string _1LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_0_99";
		private const string _2LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_1_99";
		private const string _5LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_2_99";
		private const string _10LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_3_99";
		private const string _20LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_4_99";
		private const string _50LAKH_COIN_PACK_ITEM_ID = "com_branedex_iap_5_99";
	
		// Coin Pack IAP Product IDs
		private const string IAP_1LAKH_COIN_PACK_PRODUCT_ID = "coins100000";
		private const string IAP_2LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_1_99";
		private const string IAP_5LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_2_99";
		private const string IAP_10LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_3_99";
		private const string IAP_20LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_4_99";
		private const string IAP_50LAKH_COIN_PACK_PRODUCT_ID = "com_branedex_iap_5_99";

		/** Coin Packs of the main currency: This is the item the players actually buy with real money */
		public static VirtualGood _1LAKH_COIN_PACK_GOOD = new SingleUseVG(
		    "1Lakh Chips",
		    "Buy 1Lakh Chips",
		    _1LAKH_COIN_PACK_ITEM_ID,
		    new PurchaseWithMarket(IAP_1LAKH_COIN_PACK_PRODUCT_ID, 61));

		/** Coin Packs of the main currency: This is the item the players actually buy with real money */
		public static VirtualGood _2LAKH_COIN_PACK_GOOD = new SingleUseVG(
		    "2Lakh Chips",
		    "Buy 2Lakh Chips",
		    _2LAKH_COIN_PACK_ITEM_ID,
		    new PurchaseWithMarket(IAP_2LAKH_COIN_PACK_PRODUCT_ID, 110));
		
		/** Coin Packs of the main currency: This is the item the players actually buy with real money */
		public static VirtualGood _5LAKH_COIN_PACK_GOOD = new SingleUseVG(
		    "5Lakh Chips",
		    "Buy 5Lakh Chips",
		    _5LAKH_COIN_PACK_ITEM_ID,
		    new PurchaseWithMarket(IAP_5LAKH_COIN_PACK_PRODUCT_ID, 180));
		
		/** Coin Packs of the main currency: This is the item the players actually buy with real money */
		public static VirtualGood _10LAKH_COIN_PACK_GOOD = new SingleUseVG(
		    "10Lakh Chips",
		    "Buy 10Lakh Chips",
		    _10LAKH_COIN_PACK_ITEM_ID,
		    new PurchaseWithMarket(IAP_10LAKH_COIN_PACK_PRODUCT_ID, 240));
		
		/** Coin Packs of the main currency: This is the item the players actually buy with real money */
		public static VirtualGood _20LAKH_COIN_PACK_GOOD = new SingleUseVG(
		    "20Lakh Chips",
		    "Buy 20Lakh Chips",
		    _20LAKH_COIN_PACK_ITEM_ID,
		    new PurchaseWithMarket(IAP_20LAKH_COIN_PACK_PRODUCT_ID, 300));

		/** Coin Packs of the main currency: This is the item the players actually buy with real money */
		public static VirtualGood _50LAKH_COIN_PACK_GOOD = new SingleUseVG(
			"50Lakh Chips",
			"Buy 50Lakh Chips",
			_50LAKH_COIN_PACK_ITEM_ID,
			new PurchaseWithMarket(IAP_50LAKH_COIN_PACK_PRODUCT_ID, 360));

		/** Virtual items and packs that are not in an explicit category will appear in the UI under "General" */
		public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory("General", new List<string>(new string[]{
			_1LAKH_COIN_PACK_ITEM_ID,_2LAKH_COIN_PACK_ITEM_ID, _5LAKH_COIN_PACK_ITEM_ID,
			_10LAKH_COIN_PACK_ITEM_ID, _20LAKH_COIN_PACK_ITEM_ID, _50LAKH_COIN_PACK_ITEM_ID
		}));

		/// <summary>
		/// SOOMLA compares this version to decide whether stored asset data must be rebuilt, so
		/// raise it when packs change.
		/// </summary>
		public int GetVersion() { return 0; }


		/// <summary>
		/// Coins are credited by the game server, not as a SOOMLA currency, so no currencies or
		/// currency packs are declared.
		/// </summary>
		public VirtualCurrency[] GetCurrencies() {
			return new VirtualCurrency[]{};
		}

		public VirtualGood[] GetGoods() {
			return new VirtualGood[]{_1LAKH_COIN_PACK_GOOD, _2LAKH_COIN_PACK_GOOD, _5LAKH_COIN_PACK_GOOD, _10LAKH_COIN_PACK_GOOD,
				_20LAKH_COIN_PACK_GOOD, _50LAKH_COIN_PACK_GOOD};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return new VirtualCurrencyPack[]{};
		}

		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[]{GENERAL_CATEGORY};
		}
	}
}
