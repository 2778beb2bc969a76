// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security): a billing stand-in, not a store. It
// answers unpaid: every purchase is declined, unless a test's own call to
// UnityPurchasing.ApproveNextPurchase() lets the next one through. An approved product keeps the
// receipt that this stand-in issued, and the validator accepts only such receipts for this bundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	/// <summary>One id per store; enumerates store → id pairs.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		Dictionary<string, string> ids = new Dictionary<string, string>();

		public void Add(string id, string store) => ids[store] = id;

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string store = Application.platform == RuntimePlatform.Android ? GooglePlay.Name : AppleAppStore.Name;
			string storeId = storeIDs.Where(p => p.Key == store).Select(p => p.Value).FirstOrDefault() ?? id;
			products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId, type = type }, availableToPurchase = true });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class Product
	{
		public ProductDefinition definition;
		public bool availableToPurchase;
		public string receipt;

		public bool hasReceipt => receipt != null;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public static class UnityPurchasing
	{
		static int approvals;
		internal static HashSet<string> issued = new HashSet<string>();

		/// <summary>For tests only: the store approves the next purchase instead of declining it.</summary>
		public static void ApproveNextPurchase() => approvals++;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray() } };
			// OnInitialized runs at once, inside Initialize, whereas Unity IAP reports
			// initialization later, once the store has answered.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;

			public ProductCollection products { get; set; }

			/// <summary>Answers on the next frame.</summary>
			public void InitiatePurchase(Product product) => Engine.Later(() =>
			{
				if (approvals == 0)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				approvals--;
				product.receipt = string.Join("|", Application.bundleIdentifier, product.definition.id, Guid.NewGuid(), DateTime.UtcNow.ToString("o"));
				issued.Add(product.receipt);
				// The result that ProcessPurchase returns is ignored here, so Pending needs no
				// later confirmation; Unity IAP keeps a Pending purchase open until the app
				// confirms it.
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			});

			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

			/// <summary>
			/// Reports success without replaying ProcessPurchase for owned products, which Unity
			/// IAP's Apple restore does.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) => callback(true);

			/// <summary>
			/// The callback is dropped, so in this stub no deferred purchase is ever reported,
			/// unlike Unity IAP.
			/// </summary>
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception { }

	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	/// <summary>Generated key class: no key is made, so it holds no data.</summary>
	public static class GooglePlayTangle
	{
		public static byte[] Data() => new byte[0];
	}

	/// <summary>Generated key class: no key is made, so it holds no data.</summary>
	public static class AppleTangle
	{
		public static byte[] Data() => new byte[0];
	}

	public class CrossPlatformValidator
	{
		string bundleId;

		/// <summary>
		/// Both key arguments are ignored here; Unity IAP's validator uses them to check receipt
		/// signatures.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			bundleId = appBundleId;
		}

		/// <summary>Accepts a receipt that this store issued for this bundle; throws for any other.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (unityIAPReceipt == null || !UnityPurchasing.issued.Contains(unityIAPReceipt)) throw new IAPSecurityException();
			string[] parts = unityIAPReceipt.Split('|');
			if (parts[0] != bundleId) throw new IAPSecurityException();
			return new IPurchaseReceipt[] { new Receipt { productID = parts[1], transactionID = parts[2], purchaseDate = DateTime.Parse(parts[3]) } };
		}

		class Receipt : IPurchaseReceipt
		{
			public string productID { get; set; }
			public DateTime purchaseDate { get; set; }
			public string transactionID { get; set; }
		}
	}
}
