// Stand-in for Unity IAP's UnityEngine.Purchasing (store billing not available here): a local store that
// initialises with the products the game configures and answers every purchase as failed (PaymentDeclined),
// so nothing is ever granted unpaid. Only a test may switch UnityPurchasing.testPurchasesSucceed on.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension {
	/// <summary>
	/// Imitates Unity IAP's store types: product ids added to a ConfigurationBuilder become
	/// Products of a LocalStore, which Initialize hands straight back to the listener.
	/// </summary>
	public interface IPurchasingModule {
		string storeName { get; }
	}
}

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined }

	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension {
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IExtensionProvider {
		T GetExtension<T>() where T : IStoreExtension;
	}

	public class StandardPurchasingModule : IPurchasingModule {
		static readonly StandardPurchasingModule sInstance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return sInstance; }
		public string storeName { get { return "LocalStore"; } }
	}

	public class ProductDefinition {
		public readonly string id;
		public ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata {
		// No store catalogue here, so no price is known.
		public string localizedPriceString = "n/a";
		public decimal localizedPrice = 0m;
		public string isoCurrencyCode = "USD";
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition) {
			this.definition = definition;
			metadata = new ProductMetadata();
			// Every product is always available in this stub, while Unity IAP sets this from what
			// the store reports.
			availableToPurchase = true;
		}
	}

	public class ProductCollection {
		readonly List<Product> mProducts = new List<Product>();
		internal ProductCollection(IEnumerable<ProductDefinition> defs) {
			foreach (ProductDefinition d in defs) mProducts.Add(new Product(d));
		}
		public Product[] all { get { return mProducts.ToArray(); } }
		public Product WithID(string id) { return mProducts.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		internal readonly IPurchasingModule module;
		ConfigurationBuilder(IPurchasingModule module) { this.module = module; }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
			// Only the first module is kept here and rest is ignored, unlike Unity IAP, which uses
			// every module given.
			return new ConfigurationBuilder(first);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing {
		// Set only by tests: lets a purchase go through (with a receipt of this local store).
		public static bool testPurchasesSucceed = false;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			if (builder.products.Count == 0) {
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			LocalStore store = new LocalStore(listener, builder);
			Debug.Log("UnityPurchasing: " + builder.module.storeName + " initialised with " + builder.products.Count + " products");
			listener.OnInitialized(store, store);
		}
	}

	class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions {
		readonly IStoreListener mListener;
		readonly ProductCollection mProducts;
		int mTransactionCount;

		public LocalStore(IStoreListener listener, ConfigurationBuilder builder) {
			mListener = listener;
			mProducts = new ProductCollection(builder.products);
		}

		public ProductCollection products { get { return mProducts; } }

		public void InitiatePurchase(Product product) {
			if (!UnityPurchasing.testPurchasesSucceed) {
				Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " declined (no payment)");
				mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			mTransactionCount++;
			product.receipt = Security.CrossPlatformValidator.MakeReceipt(Application.identifier, product.definition.id, "T" + mTransactionCount);
			Debug.Log("UnityPurchasing: test purchase of " + product.definition.id);
			// The returned PurchaseProcessingResult is discarded, so Pending leaves nothing
			// waiting here, whereas Unity IAP keeps such a purchase pending until confirmed.
			mListener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension {
			return this is T ? (T)(object)this : default(T);
		}

		public void RestoreTransactions(Action<bool> callback) {
			// Nothing was ever paid for in this store, so there is nothing to restore.
			if (callback != null) callback(true);
		}

		public void RegisterPurchaseDeferredListener(Action<Product> callback) {
			// No purchase is ever deferred in this store.
		}
	}
}
