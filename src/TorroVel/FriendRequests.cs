/*
 * Groups the friendship requests as nested classes of FriendRequests, so callers name them
 * FriendRequests.RequestX. Invite, accept, decline and terminate each send one friendUserId and
 * expect a plain Response. The list request derives from CacheableRequest, and the online check
 * sends a list of user ids. All of them set requiresLogin=true, which is also the attribute
 * default.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorroVel {
	public class FriendRequests {

		[API("friends/inviteFriend", description="Send friendship invitation to other user - you will not be friends until invite accepted", requiresLogin=true)]
		public class RequestInviteToFriendship : Request<Response> {

			/// <summary>
			/// JsonProperty writes the PascalCase property under the camelCase name friendUserId,
			/// matching the lowercase property names used by the other request files.
			/// </summary>
			[JsonProperty(PropertyName="friendUserId")]
			public long FriendUserId { get; set; }

		}

		[API("friends/acceptInvite", description="Accept friendship invitation", requiresLogin=true)]
		public class RequestAcceptFriendshipInvite : Request<Response> {

			[JsonProperty(PropertyName="friendUserId")]
			public long FriendUserId { get; set; }

		}

		[API("friends/declineInvite", description="Decline friendship invitation", requiresLogin=true)]
		public class RequestDeclineFriendshipInvite : Request<Response> {

			[JsonProperty(PropertyName="friendUserId")]
			public long FriendUserId { get; set; }

		}

		[API("friends/terminateFriendship", description="Terminate friendship", requiresLogin=true)]
		public class RequestTerminateFriendship : Request<Response> {

			[JsonProperty(PropertyName="friendUserId")]
			public long FriendUserId { get; set; }

		}

		[API("friends/listFriends", description="List friends and pending invitations sent to you as well as those sent from you", requiresLogin=true)]
		public class RequestListFriends : CacheableRequest<CacheableFriendshipList> {

		}

		[API("friends/checkOnlineStatus", description="Check online status for a list of userIds", requiresLogin=true)]
		public class RequestCheckOnlineStatusForUsers : Request<OnlineStatusResponse> {
			/// <summary>
			/// Serialized as friendsToCheck, with one long per user id.
			/// </summary>
			[JsonProperty(PropertyName="friendsToCheck")]
			public List<long> FriendsToCheck { get; set; }
		}

	}
}
