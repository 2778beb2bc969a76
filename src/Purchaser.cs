using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Last instance to run Awake; LevelTile, UpgradeTile and Options reach the store through it.
	/// </summary>
	public static Purchaser I;

	/// <summary>
	/// Static, so a second Purchaser's Start skips InitializePurchasing once a store connection
	/// exists.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public static string kProductIDLevel;
	public static string kProductIDUpgrade;

	public static IDs levelIDs;
	public static IDs level2IDs;
	public static IDs upgradeIDs;

	CrossPlatformValidator validator;
	bool skip;

	/// <summary>
	/// Never assigned or read in this class.
	/// </summary>
	static Action<bool> bw;
	
	/// <summary>
	/// Each general ID is a prefix plus a single digit, and processPurchase relies on exactly one
	/// trailing digit to split type from number.
	/// </summary>
	static Purchaser()
	{
		kProductIDLevel = "level_";
		kProductIDUpgrade = "upgrade_";
		// Store-specific prefixes; the level number is appended to each, e.g. level 3 on Google
		// becomes "google_level_3".
		levelIDs = new IDs()
		{
			{ "google_level_", GooglePlay.Name },
			{ "ios_level_", AppleAppStore.Name }
		};
		// Level 2 uses fixed store IDs that are not built from a prefix, so the number is not
		// appended.
		level2IDs = new IDs()
		{
			{ "google_level_2", GooglePlay.Name },
			{ "ios_ulevel_2", AppleAppStore.Name }
		};
		upgradeIDs = new IDs()
		{
			{ "google_upgrade_", GooglePlay.Name },
			{ "ios_upgrade_", AppleAppStore.Name }
		};
	}

	void Awake()
	{
		I = this;
	}

	// Use this for initialization
	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	/// <summary>
	/// Registers level_1..level_6 and upgrade_1..upgrade_2 as non-consumables, builds the receipt
	/// validator, then starts asynchronous initialization.
	/// </summary>
	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.

		// Continue adding the non-consumable product.
		for (var i = 1; i < 7; i++)
		{
			var ids = new IDs();
			// Level 2 takes its own IDs; every other level appends i to the shared prefixes.
			if (i == 2)
			{
				// Level 2 uses its own store identifiers
				foreach (var storeId in level2IDs)
				{
					ids.Add(storeId.Value, storeId.Key);
				}
			}
			else
			{
				foreach (var storeId in levelIDs)
				{
					ids.Add(storeId.Value + i, storeId.Key);
				}
			}
			builder.AddProduct(kProductIDLevel + i, ProductType.NonConsumable, ids);
		}
		// Registers upgrades 1 and 2 only; BuyUpgrade with any other number finds no product.
		for (var i = 1; i < 3; i++)
		{
			var ids = new IDs();
			foreach (var storeId in upgradeIDs)
			{
				ids.Add(storeId.Value + i, storeId.Key);
			}
			builder.AddProduct(kProductIDUpgrade + i, ProductType.NonConsumable, ids);
		}

		// The validator must exist before any ProcessPurchase arrives, because ValidatePurchase
		// calls it without a null check.
		validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyLevel(int levelNum)
	{
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDLevel, levelNum);
	}

	/// <summary>
	/// Sets skip after starting the purchase; the flag is read later in processPurchase, which
	/// clears it, as a failed purchase does.
	/// </summary>
	public void SkipLevel(int levelNum)
	{
		BuyProductID(kProductIDLevel, levelNum);
		skip = true;
	}

	public void BuyUpgrade(int upgradeNum)
	{
		BuyProductID(kProductIDUpgrade, upgradeNum);
	}


	/// <summary>
	/// The general ID is type concatenated with num, e.g. ("level_", 4) gives "level_4".
	/// </summary>
	void BuyProductID(string type, int num)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(type + num);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases. Apple currently requires explicit purchase restoration for IAP.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});

		}
		// Otherwise ...
		else if (m_StoreController.products == null)
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL: products is null");
			return;
		}
		else {
			// On non-Apple stores, receipts the store already holds are replayed through
			// processPurchase so their content unlocks again.
			foreach (Product product in m_StoreController.products.all) {
				if (product.hasReceipt) {
					// ... processPurchase() for each
					processPurchase(product);
				}
			}
		}
	}

	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		// Registered on every platform, not only Apple.
		extensions.GetExtension<IAppleExtensions>().RegisterPurchaseDeferredListener(OnDeferred);

		// The first successful initialization on a device restores purchases once; afterwards only
		// the Options button does.
		if (ZPlayerPrefs.GetInt("FirstLaunch", 1) == 1)
		{
			RestorePurchases();
			ZPlayerPrefs.SetInt("FirstLaunch", 0);
		}
	}


	// Parental approved Family Sharing: store announces the purchase is pending approval.
	void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Returns true unless the validator throws IAPSecurityException; any other exception
	/// propagates to the caller.
	/// </summary>
	public bool ValidatePurchase(string receipt)
	{
		var result = true;

		try {
			// Local validation is available for GooglePlay and Apple store receipts
			var receipts = validator.Validate(receipt);

			Debug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in receipts)
			{
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);
			}
		}
		catch (IAPSecurityException) {
			Debug.Log("Invalid receipt, not unlocking content");
			result = false;
		}

		return result;
	}
	

	// Store calls ProcessPurchase to deliver products upon purchase or to restore these.
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		return processPurchase(args.purchasedProduct);
	}


	/// <summary>
	/// Shared by store callbacks and restoration. It always returns Complete, including when
	/// validation fails or the product is unrecognized.
	/// </summary>
	public PurchaseProcessingResult processPurchase(Product product)
	{
		var valid = ValidatePurchase(product.receipt);

		if (valid)
		{
			// "level_4" gives type "level_" and number 4. A two-digit suffix would give a type
			// that matches neither prefix.
			var pId = product.definition.id;
			// Offers ids are shaped like ProductID + some num
			var type = pId.Remove(pId.Length - 1);
			
			// This fallback is overwritten whenever the final character parses. If it does not
			// parse, TryParse sets num to 0.
			var num = type == kProductIDLevel ? (LevelTile.PendingLevel != null ? LevelTile.PendingLevel.LevelNum : 1) : (UpgradeTile.PendingUpgrade != null ? UpgradeTile.PendingUpgrade.UpgradeNum : 1);
			int.TryParse(pId.Substring(pId.Length - 1), out num);

			// Test to see if the purchased product is an offer we recognize
			if (string.Equals(type, kProductIDLevel, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", product.definition.id));
				// A normal purchase, or a skip with no pending tile, unlocks by number. A skip
				// unlocks the pending tile and moves straight on to the next level.
				if (!skip || LevelTile.PendingLevel == null)
				{
					GameController.I.UnlockLevel(num);
				}
				else
				{
					skip = false;
					LevelTile.PendingLevel.unlock();
					GameController.I.PlayNextLevel();
				}
			}
			else if (string.Equals(type, kProductIDUpgrade, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", product.definition.id));
				GameController.I.UnlockUpgrade(num);
			}
			// Or ... an unknown product has been purchased by this user.
			else
			{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", product.definition.id));
			}
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		skip = false;
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
			product.definition.storeSpecificId, failureReason));
	}
}
