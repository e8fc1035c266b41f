/*
 * Requests for custom event registration, GUI event batches and server settings. Both event
 * requests are persisted, and the settings request is not.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

using TorroVel;

namespace TorroVel {
	[API("game/common/registerCustomEvent", description="Registers an custom event with the specified eventName, should be used with tracks.", persisted=true)]
	public class RequestRegisterCustomEvent:Request<Response> {
		public string eventName { get;set; }
	}

	[API("game/common/events",description="Register gui events. [GuiStartup, GuiShown, GuiInteraction, GuiLeft, GuiError]",persisted=true)]
	public class RequestRegisterEvents:Request<Response>{
		public string header { get;set; }
		/// <summary>
		/// A single header is sent with each batch of event strings.
		/// </summary>
		public List<string> events { get;set; }
	}

	[API("game/common/settings", description = "Gets the settings from the server.")]
	public class RequestSettings : Request<Settings>{

		public string adConfigId { get; set; }

		public User user { get; set; }

		/// <summary>
		/// Starts with an empty User, so user is not null unless a caller sets it to null.
		/// </summary>
		public RequestSettings(){
			user = new User();
		}
	}

}
