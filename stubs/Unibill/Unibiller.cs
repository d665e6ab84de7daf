// Stand-in for Unibill billing: initialises with the configured product ids; every purchase answers unpaid (onPurchaseFailed); only CompletePurchaseForTest/RefundForTest succeed or refund.
using System;
using System.Collections.Generic;
using System.Linq;

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

/// <summary>A store product. Offline no store prices it: localizedPriceString is empty and the price 0.</summary>
public class PurchasableItem
{
	public PurchasableItem(string id) { Id = id; }
	public string Id { get; }
	public decimal priceInLocalCurrency { get; }
	public string isoCurrencySymbol { get; } = "";
	public string localizedPriceString { get; } = "";
}

public static class Unibiller
{
	/// <summary>The product ids of the Unibill inventory (what the store config lists); the host sets them before the game initialises.</summary>
	public static readonly List<string> InventoryIds = new List<string>();
	static PurchasableItem[] items = new PurchasableItem[0];

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete, onPurchaseFailed, onPurchaseCancelled, onPurchaseRefunded;

	/// <summary>Every purchase the game asked for, in order (product ids), for tests.</summary>
	public static readonly List<string> PurchaseRequests = new List<string>();
	public static int RestoreRequests { get; private set; }

	static Unibiller()
	{
		UnityEngine.Player.ResetHooks += () =>
		{
			InventoryIds.Clear(); items = new PurchasableItem[0]; PurchaseRequests.Clear(); RestoreRequests = 0;
			onBillerReady = null; onPurchaseComplete = onPurchaseFailed = onPurchaseCancelled = onPurchaseRefunded = null;
		};
	}

	public static IEnumerable<PurchasableItem> AllPurchasableItems => items;

	/// <summary>Makes the items of InventoryIds and reports SUCCESS to onBillerReady at once.</summary>
	public static void Initialise()
	{
		items = InventoryIds.Distinct().Select(id => new PurchasableItem(id)).ToArray();
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	/// <summary>Nothing was ever paid, so nothing is restored.</summary>
	public static void restoreTransactions() => RestoreRequests++;

	/// <summary>No payment can be made here: answers onPurchaseFailed at once.</summary>
	public static void initiatePurchase(PurchasableItem item)
	{
		PurchaseRequests.Add(item?.Id);
		onPurchaseFailed?.Invoke(item);
	}

	/// <summary>TEST ONLY: raises onPurchaseComplete for the inventory item id, as a paid purchase would.</summary>
	public static void CompletePurchaseForTest(string id) => onPurchaseComplete?.Invoke(Item(id));

	/// <summary>TEST ONLY: raises onPurchaseRefunded for the inventory item id, as a store refund would.</summary>
	public static void RefundForTest(string id) => onPurchaseRefunded?.Invoke(Item(id));

	static PurchasableItem Item(string id) =>
		items.FirstOrDefault(i => i.Id == id) ?? throw new ArgumentException("No Unibill item '" + id + "' (not in InventoryIds or not initialised)");
}
