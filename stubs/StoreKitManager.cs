// Stand-in for the app store's billing plug-in, which can't be had here. It answers unpaid: a purchase
// ends in purchaseFailed, carrying the product id that was not paid for; a restore finishes with nothing
// restored. It never raises purchaseSuccessful (product id, receipt).
using System;
using UnityEngine;

#pragma warning disable 0067
public static class StoreKitManager
{
	public static event Action<string, string> purchaseSuccessful;
	public static event Action<string> purchaseFailed;
	public static event Action<string> purchaseCancelled;
	public static event Action<string> restoreTransactionsFailed;
	public static event Action restoreTransactionsFinished;

	public static void purchaseProduct (string productId)
	{
		Debug.Log("StoreKit: " + productId + " not paid for");
		if (purchaseFailed != null) {
			purchaseFailed(productId);
		}
	}

	public static void restoreCompletedTransactions ()
	{
		Debug.Log("StoreKit: nothing to restore");
		if (restoreTransactionsFinished != null) {
			restoreTransactionsFinished();
		}
	}
}
