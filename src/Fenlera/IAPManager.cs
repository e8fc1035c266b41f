/*
 * Base purchasing controller: Start asks the subclass to fetch the commerce catalogue, then each
 * product is registered with Unity IAP as a consumable under both its name and foreign ID, with
 * this object as store listener. PurchaseProduct starts a buy, and Unity calls ProcessPurchase,
 * which keeps the purchase Pending while the receipt is checked locally (except on Amazon) and
 * then by the subclass's server verification; only a server success confirms it. Failed server
 * checks bump a per-transaction counter in PlayerPrefs, and after three the purchase is completed
 * unconfirmed. Results reach listeners through the public Action fields.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

// --------------------------------------------------------------------------
// ** namespace
// --------------------------------------------------------------------------

namespace Fenlera
{
	public abstract class IAPManager : MonoBehaviour, IStoreListener
	{
		public Action OnInitilizeSuccess;
		public Action<InitializationFailureReason> OnInitilizeFailed;

		/// <summary>
		/// PurchaseProduct, OnPurchaseFailed and the server verification callback invoke this
		/// without a null check, so a listener must be attached before purchasing.
		/// </summary>
		public Action<PurchaseResult> OnPurchaseResult;

		public Action<Exception> OnLocalReceiptValidationFailed;

		/// <summary>
		/// Both stay null until OnInitialized; IsInitialized requires both, and the store lookup
		/// helpers dereference StoreController directly, so they must not run before
		/// initialisation.
		/// </summary>
		protected IStoreController StoreController;
		protected IExtensionProvider StoreExtensionProvider;

		/// <summary>
		/// Delay before re-running ProcessPurchase when nobody listens for results, and how many
		/// failed server verifications per transaction are tolerated before giving up.
		/// </summary>
		private const float ReceiptValidationRetryTime = 20f;
		private const int ReceiptValidationMaxRetries = 3;
		
		protected IAPManager()
		{
		}

		/// <summary>
		/// The subclass must invoke the callback once the catalogue is ready;
		/// GetAllCommerceProducts then supplies the list that every lookup below re-reads on each
		/// call.
		/// </summary>
		protected abstract void FetchCommerceProducts(Action onRecievedCommerceProducts);
		protected abstract List<TorroVel.CommerceProduct> GetAllCommerceProducts();

		/// <summary>
		/// The subclass sends the Base64 receipt wrapper, transaction ID, price in cents and ISO
		/// currency for checking and reports a single bool, which drives the confirm or retry
		/// branch.
		/// </summary>
		protected abstract void ServerVerifyPurchase(TorroVel.CommerceProduct product, string receipt, string receiptTransactionId, int price, string currency, Action<bool> onServerVerificationSuccess);

		protected abstract bool IsAmazon();

		private void Start()
		{
			// Start begins the whole chain: fetch catalogue, then OnReceivedCommerceProducts, then
			// InitializePurchasing.
			FetchCommerceProducts(OnReceivedCommerceProducts);
		}

		protected virtual void OnReceivedCommerceProducts()
		{
			// Make sure we have commerce products before attempting to fetch from store
			List<TorroVel.CommerceProduct> allCommerceProducts = GetAllCommerceProducts();
			// An empty or null catalogue is reported through the same failure callback as a store
			// failure, with NoProductsAvailable as the reason.
			if (allCommerceProducts == null || allCommerceProducts.Count == 0)
			{
				LogError("No CommerceProducts. Will not initilize IAP.");
				OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); // Lets bail early here to prevent further calls
				return;
			}
					
			// Skips initialising again once a controller exists, for example if the catalogue is
			// delivered a second time.
			if (StoreController == null)
			{
				InitializePurchasing();
			}
		}

		public virtual void InitializePurchasing()
		{
			Log("Initializing...");

			if (IsInitialized())
			{
				LogWarning("Already initialized.");
				return;
			}

			var module = StandardPurchasingModule.Instance();
			var builder = ConfigurationBuilder.Instance(module);
			IList<TorroVel.CommerceProduct> allCommerceProducts = GetAllCommerceProducts();

			foreach(var commerceProduct in allCommerceProducts) 
			{
				if(!string.IsNullOrEmpty(commerceProduct.foreignId))
				{
					builder.AddProduct(commerceProduct.foreignId, ProductType.Consumable);
				}
				
				// Always add the name even if the foreign ID is available - if one or the other is already in store it will fail to add in the store
				builder.AddProduct(commerceProduct.name, ProductType.Consumable);
			}

			// Kick off the remainder of the set-up with an asynchrounous call, passing itself as the IStoreListener.
			UnityPurchasing.Initialize(this, builder);
		}

		#region IStoreListener Impl
		public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Log("Initialized successfully!");

			// Storing both is what makes IsInitialized true and unlocks purchases and price
			// lookups.
			StoreController = controller;
			StoreExtensionProvider = extensions;

			if (OnInitilizeSuccess != null)
			{
				OnInitilizeSuccess();
			}
		}

		public virtual void OnInitializeFailed(InitializationFailureReason error)
		{
			LogError(string.Format("Failed to initialize. Reason: {0}", error));

			if (OnInitilizeFailed != null)
			{
				OnInitilizeFailed(error);
			}
		}

		public virtual bool IsInitialized()
		{
			return StoreController != null && StoreExtensionProvider != null;
		}

		public virtual void PurchaseProduct(TorroVel.CommerceProduct commerceProduct)
		{
			if (IsInitialized() == false)
			{
				LogError("PurchaseProduct failed. IAP is not initialized.");
				OnPurchaseResult(PurchaseResult.PurchasingUnavailable());				
				return;
			}
			
			// Prefers the name, then the foreign ID, whichever the store lists as purchasable.
			string id = GetCommerceProductIdAvailableInStore(commerceProduct);
			var product = StoreController.products.WithID(id);
			if (product == null || !product.availableToPurchase)
			{
				LogError(string.Format("PurchaseProduct failed. Product {0} is null or not available for purchase.", id));
				OnPurchaseResult(PurchaseResult.ProductUnavailable(commerceProduct));
				return;
			}

			Log(string.Format("Initiating purchase for {0}", id));
			StoreController.InitiatePurchase(product);
		}

		public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Log(string.Format("PURCHASE PROCESSING: {0}", e.purchasedProduct.definition.id));

			// The count lives in PlayerPrefs under the transaction ID; with a maximum of 3, counts
			// 0 to 2 validate again, while a delivery at count 3 clears the key and completes.
			int retryCount = GetRetryCount(e.purchasedProduct);
			if (retryCount < ReceiptValidationMaxRetries)
			{
				ValidateReceipt(e);
				
				// Return 'Pending' meaning if this  call fails for any reason we want it to be queued up for the next time we try
				return PurchaseProcessingResult.Pending;
			}
			else
			{
				// Let's give up at this point as we should not be hitting this case.
				ClearRetryCount(e.purchasedProduct);
				// Complete tells Unity IAP to stop redelivering this purchase although the server
				// never verified it, and no PurchaseResult is reported for it.
				return PurchaseProcessingResult.Complete;
			}
		}

		/// <summary>
		/// Local validation only contributes an exception or nothing; server validation always runs
		/// afterwards, and its callback alone decides the outcome.
		/// </summary>
		private void ValidateReceipt(PurchaseEventArgs e)
		{
			// If we don't have any listeners assigned to OnPurchaseResult and the receipt is legit, 
			// this means there was in interruption (user shut down the game before purchase completed).
			// For this case, we can't report the result here. So we will have to reattempt the
			// receipt verification at a later point. The following case won't be triggered if we
			// aren't able to verify locally or on the server.
			if (OnPurchaseResult == null)
			{
				// The coroutine re-enters ProcessPurchase after 20 s, while this call still
				// carries on to validation now, so without a listener the same receipt is
				// validated in two passes.
				StartCoroutine(ReattemptReceiptValidation(e));
			}

			try
			{
				// IsWebGL always returns false, so only Amazon skips local validation.
				if (IsAmazon() == false && !IsWebGL())
				{
					LocalReceiptValidation(e);

					// If the client receipt validation passes, we don't actually need to server validation,
					// but going to leave this enabled for now since we are still testing staff/demo purchases.
				}
			}
			catch (Exception exception)
			{
				// Any exception, not only a security one, lands here and is forwarded to
				// OnLocalReceiptValidationFailed before server validation continues.
				LogError("IAPSecurityException! Invalid local receipt. Will still attempt server validation");
				if (OnLocalReceiptValidationFailed != null)
				{
					OnLocalReceiptValidationFailed(exception);
				}
			}

			ServerReceiptValidation(e.purchasedProduct);
		}

		private void LocalReceiptValidation(PurchaseEventArgs e)
		{
			// Validate throws for a receipt that fails its checks, and that exception is the only
			// signal ValidateReceipt's catch acts on.
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			var result = validator.Validate(e.purchasedProduct.receipt);
		}

		private void DebugLogReceipt(IPurchaseReceipt[] validationResult)
		{
			foreach (IPurchaseReceipt productReceipt in validationResult)
			{
				Debug.Log(productReceipt.productID);                
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);

				GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
				if (null != google)
				{
					Debug.Log(google.purchaseState);
					Debug.Log(google.purchaseToken);
				}
				
				AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
				if (null != apple)
				{
					Debug.Log(apple.originalTransactionIdentifier);
					Debug.Log(apple.cancellationDate);
					Debug.Log(apple.quantity);
				}
			}
		}

		public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			LogError(string.Format("OnPurchaseFailed: FAIL. Product: {0}, PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
			// GetCommerceProduct returns null when no catalogue entry matches, so the result can
			// carry no product.
			OnPurchaseResult(new PurchaseResult(false, GetCommerceProduct(product), failureReason, false));
		}
		#endregion

		protected virtual void ServerReceiptValidation(Product product)
		{
			Log("Receipt received.");
			Log("TransactionId: " + product.transactionID);

			// Verify with velrono            
			string sanitizedReceipt = GetVerificationString(product.receipt);

			TorroVel.CommerceProduct commerceProduct = GetCommerceProduct(product);

			// Price and currency come from the store's localized metadata, not from the catalogue
			// entry.
			ServerVerifyPurchase(commerceProduct, sanitizedReceipt, product.transactionID, GetPriceCents(commerceProduct), product.metadata.isoCurrencyCode, (success) =>
			{
				if (success)
				{
					Log("Purchase verified by server.");

					// Confirm the purchase to let the store know that this product
					// has been processed (once-only) and should no longer be delivered
					// if the user loads up the game again.
					StoreController.ConfirmPendingPurchase(product);

					OnPurchaseResult(new PurchaseResult(true, commerceProduct, null, false));
				}
				else
				{
					LogError("Purchase failed server verification.");

					// Control how many times we will allow Unity to call back and retry receipt validation.
					// Will stop after 3 retries, to make sure we aren't stuck in an unending loop.
					IncrementRetryCount(product);

					// The purchase stays unconfirmed, so Unity IAP can deliver it to
					// ProcessPurchase again, where the incremented count decides between another
					// attempt and giving up.
					OnPurchaseResult(PurchaseResult.InvalidReceipt(commerceProduct));
				}
			});
		}

		#region Process Receipt Helpers
		private void IncrementRetryCount(Product product)
		{
			int currentRetryCount = GetRetryCount(product);
			currentRetryCount++;
			// One counter per transaction, e.g. after two failed verifications the stored value is
			// 2.
			PlayerPrefs.SetInt(product.transactionID, currentRetryCount);
		}

		private int GetRetryCount(Product product)
		{
			return PlayerPrefs.GetInt(product.transactionID, 0);
		}

		private void ClearRetryCount(Product product)
		{
			// Called only when giving up after the retry limit.
			PlayerPrefs.DeleteKey(product.transactionID);
		}
		#endregion

		protected virtual string GetVerificationString(string receipt)
		{
			// Unity IAP receipt schema:
			// {
			//   "Store": "GooglePlay",
			//   "TransactionID": "GPA.0000-0000-0000-00000",
			//   "Payload": "{"json": "{"orderId": "GPA.0000-0000-0000-00000","packageName": "com.xxx.xxx","productId": "com.xxx","purchaseTime": 0,"purchaseState": 0,"purchaseToken": "oeunth...."}", 
			// 			   "signature": "AbCd9E...."}"
			// }

			JObject jsonReceipt = JObject.Parse(receipt);
			string store = (string)jsonReceipt["Store"];
			// Payload is itself a JSON string, so it is parsed a second time to reach json and
			// signature; a missing Payload makes that parse throw.
			string payload = (string)jsonReceipt["Payload"];
			
			JObject jsonPayload = JObject.Parse(payload);

			string originalJson = (string)jsonPayload["json"];
			string signature = (string)jsonPayload["signature"];

			// Repackages the signed data and signature under these two field names, then
			// Base64-encodes the UTF-8 text of that JSON object as the string sent for server
			// checking.
			JObject receiptJson = new JObject();
			receiptJson["SKPaymentTransactionReceiptSignedData"] = originalJson;
			receiptJson["SKPaymentTransactionReceiptSignature"] = signature;

			byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(receiptJson.ToString());
			string signatureDataBase64 = System.Convert.ToBase64String(bytesToEncode);

			return signatureDataBase64;
		}
	
		/// <summary>
		/// Only iOS and macOS players restore; elsewhere it just logs a warning. Restored purchases
		/// arrive through ProcessPurchase exactly like new ones.
		/// </summary>
		public virtual void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				LogError("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				Log("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				IAppleExtensions apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) =>
				{
					Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
				});
			}
			// ... otherwise ...
			else
			{
				LogWarning("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		#region Helpers

		public virtual int GetPriceCents(TorroVel.CommerceProduct commerceProduct)
		{
			Product product = GetProduct(commerceProduct);

			if (product != null)
			{
				// The decimal price is scaled by 100 and truncated toward zero, e.g. 2.50 gives
				// 250; 0 is returned when the product can't be resolved.
				return (int)((float)product.metadata.localizedPrice * 100f);
			}
			else
			{
				return 0;
			}
		}

		public virtual string GetPriceString(TorroVel.CommerceProduct commerceProduct)
		{
			Product product = GetProduct(commerceProduct);

			return (product != null) ? product.metadata.localizedPriceString : "na";
		}

		/// <summary>
		/// Keeps a catalogue entry when either its name or foreign ID is purchasable; this reads
		/// StoreController, so it requires initialisation.
		/// </summary>
		public List<TorroVel.CommerceProduct> GetCommerceProductsAvailableInStore()
		{
			IList<TorroVel.CommerceProduct> allCommerceProducts = GetAllCommerceProducts();
			IList<TorroVel.CommerceProduct> productsAvailableInStore = allCommerceProducts.Where(commerceProduct => IsProductAvailableInStore(commerceProduct.name) || IsProductAvailableInStore(commerceProduct.foreignId)).ToList();

			return productsAvailableInStore.ToList();
		}

		protected TorroVel.CommerceProduct GetCommerceProduct(UnityEngine.Purchasing.Product product)
		{
			// Matches the store definition ID against name or foreign ID, mirroring how
			// InitializePurchasing registered both; returns null when nothing matches.
			return GetAllCommerceProducts().FirstOrDefault(commerceProduct => commerceProduct.name == product.definition.id || commerceProduct.foreignId == product.definition.id);
		}

		public TorroVel.CommerceProduct GetCommerceProduct(string id)
		{
			return GetAllCommerceProducts().FirstOrDefault(commerceProduct => commerceProduct.name == id || commerceProduct.foreignId == id);
		}

		protected virtual Product GetProduct(TorroVel.CommerceProduct commerceProduct)
		{
			string id = GetCommerceProductIdAvailableInStore(commerceProduct);
			// No purchasable ID means no product, which GetPriceCents turns into 0 and
			// GetPriceString into "na".
			if(id == null)
			{
				return null;
			}
			var product = StoreController.products.WithID(id);

			return product;
		}

		public virtual bool IsProductAvailableInStore(string id)
		{
			// Null or empty IDs, such as a product without a foreign ID, count as unavailable
			// without a store lookup.
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}

			var product = StoreController.products.WithID(id);

			return product != null && product.availableToPurchase;
		}

		public virtual bool IsCommerceProductAvailableInStore(TorroVel.CommerceProduct commerceProduct)
		{
			return IsProductAvailableInStore(commerceProduct.name) || IsProductAvailableInStore(commerceProduct.foreignId);
		}

		public virtual string GetCommerceProductIdAvailableInStore(TorroVel.CommerceProduct commerceProduct)
		{
			// The name wins when both are purchasable, which fixes the ID used by PurchaseProduct
			// and GetProduct.
			if (IsProductAvailableInStore(commerceProduct.name))
			{
				return commerceProduct.name;
			}
			else if (IsProductAvailableInStore(commerceProduct.foreignId))
			{
				return commerceProduct.foreignId;
			}
			else
			{
				return null;
			}
		}
		
		public virtual int GetWalletAmountForCommerceProduct(TorroVel.CommerceProduct commerceProduct)
		{
			if (commerceProduct == null)
			{
				LogError("Failed to get wallet amount for commerce product, product is null.");
				return 0;
			}

			if (commerceProduct.walletAmount == null)
			{
				LogWarning("Failed to get wallet amount for commerce product, walletAmount is null.");
				return 0;
			}

			// The amount is cast to int, so any fractional part is dropped.
			return (int)commerceProduct.walletAmount.amount;
		}

		#endregion

		/// <summary>
		/// Calls ProcessPurchase again after the delay, which rechecks the retry count and, if
		/// still no listener is attached, schedules yet another pass.
		/// </summary>
		private IEnumerator ReattemptReceiptValidation(PurchaseEventArgs purchaseEventArgs)
		{
			Log(string.Format("PurchaseProcessing occurred too quickly. Retrying in {0}s", ReceiptValidationRetryTime));
			yield return new WaitForSeconds(ReceiptValidationRetryTime);
			ProcessPurchase(purchaseEventArgs);
		}

		#region Log

		private bool IsWebGL()
		{
			return false;
		}

		/// <summary>
		/// Every log line carries the [IAPManager] prefix so these messages can be filtered.
		/// </summary>
		private void Log(string message)
		{
			Debug.Log(string.Format("[IAPManager] {0}", message));
		}

		private void LogWarning(string message)
		{
			Debug.LogWarning(string.Format("[IAPManager] {0}", message));
		}

		private void LogError(string message)
		{
			Debug.LogError(string.Format("[IAPManager] {0}", message));
		}
		#endregion
	}
}
