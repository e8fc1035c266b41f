/*
 * Declares commerce request payloads. Each API attribute binds a request to an endpoint, and the
 * Request generic argument names the response type. The public properties are the fields
 * serialized into the request. The purchase requests are marked persisted, while the detail,
 * balance, exchange-rate and consumption requests leave persisted false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel {
	[APIAttribute("commerce/purchase", description = "Should be called whenever we buy something so the server can verify and save it to the user.", persisted = true)]
	public class RequestPurchase:Request<User> {
        public CommerceProduct product { get; set; }
		public string currency { get; set; }
        public string receipt { get; set; }
        public string receiptTransactionId { get; set; }
		public string purchaseCurrency { get; set; }
		public int purchasePrice { get; set; }
		public int level { get; set; }
		public string purchaseIntent { get; set; }
		public string campaignKey { get; set; }
		public int numberOfProducts { get; set; }
	}

	/// <summary>
	/// Differs from RequestPurchase by adding a currencies list and returning a Purchase2Response
	/// instead of a User; it has no numberOfProducts.
	/// </summary>
	[APIAttribute("commerce/purchase2", description = "Should be called whenever we buy something so the server can verify and save it to the user.", persisted = true)]
	public class RequestPurchase2 : Request<Purchase2Response> {
        public CommerceProduct product { get; set; }
		public string currency { get; set; }
        public string receipt { get; set; }
        public string receiptTransactionId { get; set; }
		/// <summary>
		/// Json.NET uses the named converter when writing and reading this list instead of its
		/// default list handling.
		/// </summary>
		[JsonConverter(typeof(IntegerSingleOrArrayConverter))]
		public List<int> currencies { get; set; }
		public string purchaseCurrency { get; set; }
		public int purchasePrice { get; set; }
		public int level { get; set; }
		public string purchaseIntent { get; set; }
		public string campaignKey { get; set; }
	}

	[API("commerce/readDetails", description = "Gets the available products from the server.")]
	public class RequestCommerceDetails : Request<CommerceDetails>{
		public string currency { get; set; }
	}

	[API("commerce/getBalance", description="Get the logged in user's wallet for the chosen currency.")]
	public class RequestGetBalance : Request<CommerceWallet>
	{
		public string currency { get; set; }
		public int localAmount { get; set; }
	}

	[API("commerce/getMultipleBalances", description = "Get multiple wallets for the  logged in user.")]
	public class RequestGetMultipleBalances : Request<GetMultipleBalancesResponse>
	{
		/// <summary>
		/// Uses the same converter as RequestPurchase2.currencies, so both lists serialize alike.
		/// </summary>
		[JsonConverter(typeof(IntegerSingleOrArrayConverter))]
		public List<int> currencies{get;set;}
	}

	[API("commerce/exchangeRate", description = "returns exchange rate for currency", persisted = false)]
	public class RequestExchangeRate : Request<ExchangeRate>
	{
		public string purchaseCurrency { get; set; }
	}
	

	[API("commerce/consumeProduct", description = "Consumed a product that the user owns. If the product have a sell price it can be requested to be consumed for currency")]
	public class RequestConsumeProduct : Request<WalletAndInventoryUpdateResponse>
	{
		public string productName { get; set; }
		public int numberOfProducts { get; set; }
		/// <summary>
		/// An int here, unlike the string currency fields of the purchase and balance requests.
		/// </summary>
		public int currency { get; set; }
	}

	[API("commerce/consumeProductBatch", description = "Sends multiple consumeProduct request at once. THIS REQUEST DOES NOT GUARANTEE THAT THE REQUEST IS TRANSACTIONAL.IF ONE REQUEST FAILS (THIS REQUEST WILL RETURN ERROR) THEN SOME REQUEST MIGHT HAVE BEEN EXECUTED WHILE SOME HAVE NOT.")]
	public class RequestConsumeProductBatch : Request<CommerceConsumeProductBatchResponse>
	{
		/// <summary>
		/// Carries full RequestConsumeProduct objects; as the endpoint states, an error result can
		/// still leave some of them applied.
		/// </summary>
		public List<RequestConsumeProduct> commerceRequests { get; set; }
	}

	[API("commerce/consumeBundleProduct", description = "Consumed a bundle product that the user owns.")]
	public class RequestConsumeBundleProduct : Request<CommerceConsumeBundleResponse>
	{
		public string productName { get; set; }
	}

}
