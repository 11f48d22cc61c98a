// Stand-in for the billing service (IABAndroid, IABAndroidManager): billing is supported and every purchase
// answers unpaid (purchaseFailedEvent); the other events are there for the game to register and are never raised.
using System;
using System.Collections;

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> confirmationFailedEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	internal static void billingSupported(bool supported) { if (billingSupportedEvent != null) billingSupportedEvent(supported); }

	internal static void purchaseAnswered(string productId) { if (purchaseFailedEvent != null) purchaseFailedEvent(productId, ""); }
}

public static class IABAndroid
{
	public static void init(string publicKey) { IABAndroidManager.billingSupported(true); }
	public static void purchaseProduct(string productId) { IABAndroidManager.purchaseAnswered(productId); }
	public static void stopBillingService() { }
}
