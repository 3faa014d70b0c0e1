// Stand-in for Soomla Store (Soomla.Store). Billing is not rebuilt: the store keeps the catalogue
// that the game hands to SoomlaStore.Initialize and a balance per item, and every purchase is
// answered "cancelled" (nothing is ever paid), unless a test has called
// SoomlaStore.AnswerPaidForTests(true). Events are raised at once, inside the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
	/// <summary>Soomla's reward type; the game only passes null for it.</summary>
	public class Reward
	{
	}
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion ();

		VirtualCurrency[] GetCurrencies ();

		VirtualCurrencyPack[] GetCurrencyPacks ();

		VirtualCategory[] GetCategories ();

		VirtualGood[] GetGoods ();
	}

	public class VirtualCurrency
	{
	}

	public class VirtualCurrencyPack
	{
	}

	public class VirtualCategory
	{
	}

	public abstract class PurchaseType
	{
	}

	/// <summary>Bought through the platform's market (the game reads neither id nor price back).</summary>
	public class PurchaseWithMarket : PurchaseType
	{
		public PurchaseWithMarket (string productId, double price)
		{
		}
	}

	public abstract class VirtualItem
	{
		public string ItemId { get; private set; }

		protected VirtualItem (string itemId)
		{
			ItemId = itemId;
		}

		public int GetBalance ()
		{
			return StoreInventory.GetItemBalance (ItemId);
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		protected PurchasableVirtualItem (string itemId) : base (itemId)
		{
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood (string itemId) : base (itemId)
		{
		}
	}

	/// <summary>A good bought once and kept: its balance is 0 or 1.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG (string name, string description, string itemId, PurchaseType purchaseType) : base (itemId)
		{
		}
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
	}

	public static class StoreInfo
	{
		/// <summary>The goods of the catalogue given to SoomlaStore.Initialize.</summary>
		public static List<VirtualGood> Goods = new List<VirtualGood> ();
	}

	public static class StoreInventory
	{
		internal static readonly Dictionary<string, int> balances = new Dictionary<string, int> ();

		/// <summary>
		/// Ends in StoreEvents.OnMarketPurchaseCancelled; only after AnswerPaidForTests(true) does it
		/// give the item its balance and raise OnItemPurchased. An id outside the catalogue throws.
		/// </summary>
		public static void BuyItem (string itemId)
		{
			VirtualGood item = StoreInfo.Goods.Find (g => g.ItemId == itemId);
			if (item == null)
				throw new UnityException ("No virtual item with id " + itemId);
			if (!SoomlaStore.paid) {
				StoreEvents.OnMarketPurchaseCancelled (item);
				return;
			}
			balances[itemId] = 1;
			StoreEvents.OnItemPurchased (item, "");
		}

		public static int GetItemBalance (string itemId)
		{
			int balance;
			return balances.TryGetValue (itemId, out balance) ? balance : 0;
		}
	}

	public static class SoomlaStore
	{
		internal static bool paid;

		public static bool Initialize (IStoreAssets storeAssets)
		{
			StoreInfo.Goods = new List<VirtualGood> (storeAssets.GetGoods ());
			StoreEvents.OnSoomlaStoreInitialized ();
			return true;
		}

		/// <summary>
		/// Raises OnItemPurchased for every owned good, then OnRestoreTransactionsFinished(true): the
		/// restore itself succeeds even when it finds nothing.
		/// </summary>
		public static void RestoreTransactions ()
		{
			foreach (VirtualGood good in StoreInfo.Goods.ToArray ())
				if (good.GetBalance () > 0)
					StoreEvents.OnItemPurchased (good, "");
			StoreEvents.OnRestoreTransactionsFinished (true);
		}

		/// <summary>
		/// For tests only: true makes BuyItem answer "paid"; false goes back to "cancelled" and
		/// forgets every balance, so nothing is owned.
		/// </summary>
		public static void AnswerPaidForTests (bool paid)
		{
			SoomlaStore.paid = paid;
			if (!paid)
				StoreInventory.balances.Clear ();
		}
	}
}
