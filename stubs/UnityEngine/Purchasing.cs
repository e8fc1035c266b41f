// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in with no real store behind it. It
// initialises with the products it is given and answers every purchase unpaid through
// IStoreListener.OnPurchaseFailed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable = 1
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ProductUnavailable = 2,
		SignatureInvalid,
		PaymentDeclined = 5
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public partial interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public partial interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public partial interface IStoreExtension
	{
	}

	public partial interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public partial interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public partial interface IPurchasingModule
	{
	}

	public partial class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}
	}

	public partial class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public partial class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public partial class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public partial class ProductCollection
	{
		private List<Product> m_products;

		internal ProductCollection(List<Product> products)
		{
			m_products = products;
		}

		public Product WithID(string id)
		{
			return m_products.Find(product => product.definition.id == id);
		}
	}

	public partial class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
	}

	public partial class ConfigurationBuilder
	{
		internal List<ProductDefinition> m_products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// The modules are ignored here; in Unity IAP they choose the store that the
			// configuration targets.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// Like Unity IAP, a second definition with the same id is ignored.
			if (m_products.Find(product => product.id == id) == null)
			{
				m_products.Add(new ProductDefinition(id, id, type));
			}
			return this;
		}
	}

	public static partial class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.m_products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			// The listener is called before Initialize returns; Unity IAP calls back later, after
			// the store replies.
			StandInStore store = new StandInStore(listener, builder.m_products);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// The store behind UnityPurchasing: every product it was given is available, and every purchase
	/// is answered unpaid.
	/// </summary>
	public partial class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private IStoreListener m_listener;
		private ProductCollection m_products;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			m_listener = listener;
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in definitions)
			{
				// No store metadata is fetched, so every product shows an empty price string, USD
				// and a price of 0.
				Product product = new Product(definition, new ProductMetadata(string.Empty, "USD", 0m));
				product.availableToPurchase = true;
				products.Add(product);
			}
			m_products = new ProductCollection(products);
		}

		public ProductCollection products { get { return m_products; } }

		public void InitiatePurchase(Product product)
		{
			// As with initialisation, the failure reaches the listener before this method returns.
			if (product == null || !product.availableToPurchase)
			{
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		/// <summary>
		/// Does nothing here; in Unity IAP this tells the store that a pending purchase has been
		/// processed.
		/// </summary>
		public void ConfirmPendingPurchase(Product product)
		{
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// Nothing was ever bought for real, so there is nothing to restore.
			callback(true);
		}
	}
}
