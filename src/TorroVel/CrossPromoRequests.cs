/*
 * Wallet sync between two user identities and purchase-history lookup. The sync request keeps its
 * source id in a nullable serialized field behind a non-nullable property.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel {
	[API("commerce/syncWallets",description="SyncSourceUserId should be DeviceUserId, UserId should be FacebookUserId",persisted=true)]
	public class SyncWalletsRequest : Request<CommerceWallet>
	{
		[JsonProperty("syncSourceUserId")]
		private long? _syncSourceUserId;

		[JsonIgnore]
		public long SyncSourceUserId
		{
			// An unset id reads as 0 while the private field stays null; Json.NET still writes the
			// private field because of its JsonProperty attribute.
			get { return _syncSourceUserId == null ? 0 : (long)_syncSourceUserId; }
			set {_syncSourceUserId = value;}
		}
	}

	[API("crosspromo/purchaseHistory",description="Retrieves purchase history for a player")]
	public class RequestPurchaseHistory : Request<PurchaseHistory>
	{
	}
}
