/*
 * Response models: users and sessions, client settings, the commerce catalogue, prices and wallets,
 * and the responses the requests name whose content the game never reads.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorroVel {
	public class User : Response {
		public long userId;
	}

	public class SessionUser : User {
		public string deviceId;
		public string session;
	}

	public class Settings : Response {
		public List<SettingProperty> properties;
		public List<BannerCampaign> bannerCampaigns;

		public class SettingProperty {
			public string key;
			public string value;
		}

		public class BannerCampaign {
		}
	}

	[Serializable]
	public class CommercePrice {
		public int currency;
		public long amount;
	}

	[Serializable]
	public class CommerceProduct {
		public string name;
		public string foreignId;
		/// <summary>
		/// What buying the product puts in the player's wallet, e.g. 500 coins for a coin pack.
		/// </summary>
		public CommercePrice walletAmount;
		public List<CommercePrice> prices;

		[JsonIgnore]
		public long Amount {
			get { return walletAmount != null ? walletAmount.amount : 0; }
		}
	}

	public class CommerceWallet : Response {
		public int currency;
		public long amount;
	}

	public class CommerceDetails : Response {
		public List<CommerceProduct> products;
	}

	public class Purchase2Response : Response { }
	public class GetMultipleBalancesResponse : Response { }
	public class ExchangeRate : Response { }
	public class WalletAndInventoryUpdateResponse : Response { }
	public class CommerceConsumeProductBatchResponse : Response { }
	public class CommerceConsumeBundleResponse : Response { }
	public class PurchaseHistory : Response { }
	public class UserList : Response { }
	public class UserImageUpload : Response { }
	public class UserStateResponse : Response { }
	public class OnlineStatusResponse : Response { }
	public class CacheableFriendshipList : CachedResponse { }
}
