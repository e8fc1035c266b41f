/*
 * Keeps the shop's product list and the player's coin wallet in static fields and keeps them
 * current through queued requests. Init must run first: it makes every purchase trigger a new
 * balance request and routes balance responses to OnWalletUpdated. InitOnLogin fills the product
 * lists from the persisted copy, then from a fresh CommerceDetails request, and also asks for the
 * coin balance. Listeners subscribe through the Register methods.
 */
namespace Bradenex {
	using TorroVel;

	using System;
	using System.Collections.Generic;
	using UnityEngine;

    public class CommerceMethods : Methods {
    	
		public const string CoinPackPrefix = "CoinPack";
		public const string HintProductName = "Hint";
		public const string CommerceDetailsStoreKey = "commerceDetails";

		public const string CoinsCurrencyID = "1";
        public const string IAPCurrencyID = "3";

		/// <summary>
		/// Cleared and refilled in place by HandleAllCommerceProducts, so lists returned by the
		/// getters see later changes; coin packs appear in both lists.
		/// </summary>
		private static IList<CommerceProduct> allProducts = new List<CommerceProduct>();
		private static IList<CommerceProduct> coinProducts = new List<CommerceProduct>();
		private static CommerceProduct hintProduct;
		
		private static CommerceWallet coinWallet;
		
		public static event Action<CommerceWallet> CoinWalletRefreshedEvent;
		public static event Action<CommerceWallet> InkWalletRefreshedEvent;
		public static event Action CommerceDetailsReadEvent;

    	/// <summary>
    	/// Linear search by exact, case-sensitive name; returns the first match, or null when
    	/// nothing matches or no details are loaded yet.
    	/// </summary>
    	public static CommerceProduct GetProductWithName(string name) {
			foreach (CommerceProduct product in allProducts) {
    			if (product.name.Equals(name)) {
    				return product;
    			}
    		}
    		
    		return null;
    	}
    	
    	public static CommerceProduct GetProductForFeature(string name) {
			foreach (CommerceProduct product in allProducts) {
    			if (product.name.Equals(name)) {
    				return product;
    			}
    		}
    		
    		return null;
    	}
    	
    	public static IList<CommerceProduct> GetAllProducts {
    		get {
    			return allProducts;
    		}
    	}
   
    	public static IList<CommerceProduct> GetCoinsProducts {
    		get {
    			return coinProducts;
    		}
    	}

		public static void Init() {
			// Any purchase, whether paid in coins or checked by receipt, is followed by a new
			// balance request so the coin wallet is read again.
			QueueExecutor.ListenToRequests((type, response) => {
                UpdateAvailableCoins();

            }, typeof(TorroVel.RequestPurchase));
            
            QueueExecutor.ListenToRequests(OnWalletUpdated, typeof( TorroVel.RequestGetBalance));
			
		}
		
		public static void InitOnLogin() {
			UpdateAvailableCoins();
			PullCachedCommerceDetails();
			QueueExecutor.QueueRequest(new RequestCommerceDetails(), delegate(CommerceDetails commerceDetails, Error error) {
				if (error == null) {
					HandleAllCommerceProducts(commerceDetails);
					if (CommerceDetailsReadEvent != null) {
						CommerceDetailsReadEvent();
					}

					// The fresh details are stored so that the next login can fill the product
					// lists before this request returns.
					Persistence.Put(CommerceDetailsStoreKey, commerceDetails);
				}
			}); 
		}
		
		public static void PullCachedCommerceDetails() {
			CommerceDetails commerceDetails = Persistence.Get<CommerceDetails>(CommerceDetailsStoreKey, null);
			HandleAllCommerceProducts(commerceDetails);
		}
		
		private static void HandleAllCommerceProducts(CommerceDetails commerceDetails) {
			// Null input, such as an empty cache, leaves the current lists untouched.
			if (commerceDetails != null) {
				allProducts.Clear();
				coinProducts.Clear();

				foreach (CommerceProduct product in commerceDetails.products) {
					// For example, CoinPack100 goes into coinProducts and Hint becomes
					// hintProduct; both still land in allProducts.
					if (product.name.StartsWith(CoinPackPrefix)) {
						coinProducts.Add(product);
					}
					else if (product.name.Equals(HintProductName)) {
						hintProduct = product;
					}
					
					allProducts.Add(product);
				}
				
	   			if (CommerceDetailsReadEvent != null) {
					CommerceDetailsReadEvent();
				}
			}
		}
		
		public static bool CommerceDetailsReceived() {
			return allProducts.Count>0;
		}

		public static void RegisterCoinWalletListener(Action<CommerceWallet> action) {
			CoinWalletRefreshedEvent += action;
			// Raises the whole event, so listeners added earlier are called again along with the
			// new one.
			if (coinWallet != null && CoinWalletRefreshedEvent != null) {
				CoinWalletRefreshedEvent(coinWallet);
			}
		}
		
		public static void RegisterCommerceDetailsReadListener(Action action) {
			CommerceDetailsReadEvent += action;
			// Check if commercedetails are already in memory
			if (allProducts.Count > 0 && CommerceDetailsReadEvent != null) {
				CommerceDetailsReadEvent();
			}
		}

		private static void OnWalletUpdated(Type request, Response response) {
			// Assumes the response is a CommerceWallet; only the coins wallet is kept, and wallets
			// in other currencies are dropped.
			CommerceWallet wallet = (CommerceWallet) response;
			
			if (wallet.currency.ToString().Equals(CoinsCurrencyID)) {
				coinWallet = wallet;
				if (CoinWalletRefreshedEvent!=null) {
                    CoinWalletRefreshedEvent(wallet);
				}
			}
		}

        public static bool CanAffordProduct(CommerceProduct product, string currency) {
			foreach (CommercePrice price in product.prices) {
				if (price.currency.ToString().Equals(currency)) {
                    // The first price in the requested currency decides. IAP prices always count
                    // as affordable, while coin prices need enough coins: for example, 50 coins
                    // against a price of 80 gives false. Any other currency, or no matching price,
                    // gives false.
                    if (price.currency.ToString().Equals(IAPCurrencyID))
                    {
                        return true;
                    } else if (currency.ToString().Equals(CoinsCurrencyID)) {
						return AvailableCoins >= price.amount;
					}
				}
			}
			
			return false;
		}

		public static long AvailableCoins {
			get {
				if (coinWallet!=null) {
					return coinWallet.amount;
				}
				
				// Zero until a balance has been received.
				return 0;
			}
		}
		
		public static void UpdateAvailableCoins() {
            QueueExecutor.QueueRequest(new RequestGetBalance {currency = CoinsCurrencyID}, delegate(CommerceWallet wallet, Error error) {
				if (error == null) {
					// Only stores the wallet; listeners hear about it through OnWalletUpdated,
					// which Init registers for balance requests.
					coinWallet = wallet;
				}
			});
		}

		public static void PurchaseProduct(CommerceProduct product, string currency, Action<bool> purchaseSuccess) {
			QueueExecutor.QueueRequest(new RequestPurchase {product=product, currency=currency}, delegate(User user, Error error) {
				bool purchased = error == null;
				purchaseSuccess(purchased);
			});
		}
		
		public static void VerifyInAppPurchase(CommerceProduct product, string receipt, int price, string currency, int level, Action<bool> verificationSuccess) {
			QueueExecutor.QueueRequest(new RequestPurchase {product=product, receipt=receipt, currency=IAPCurrencyID}, delegate(User user, Error error) {
				bool purchased = error == null;
				if (purchased) {
					// On success the product's walletAmount is added to the local coin wallet (for
					// example, 120 plus 500 gives 620) and listeners are notified. Without a
					// loaded wallet nothing is credited locally, but verificationSuccess is still
					// called.
					CommercePrice coinPrice = product.walletAmount;
					if (coinPrice!=null) {
						if (coinPrice.currency.ToString().Equals(CoinsCurrencyID) && coinWallet!=null) {
							coinWallet.amount += coinPrice.amount;
							Debug.Log(coinWallet.amount);
							if (CoinWalletRefreshedEvent!=null) {
		                        CoinWalletRefreshedEvent(coinWallet);
							}
						}
					}
				}
				verificationSuccess(purchased);
			});
		}

	}

}
