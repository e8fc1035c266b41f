/*
 * Reads the user's saved state from the server; userStateData is the only field sent, as a string.
 */
using UnityEngine;

using TorroVel;

namespace TorroVel {
	[API("userstate/readUserState", description="Reads the user state data from the server")]
    public class RequestReadUserState : Request<UserStateResponse>
	{
		public string userStateData{get;set;}
	}
}
