/*
 * Response base types and the errors a request can end with: an Error for a failure on the way
 * (connection, serialization, unexpected HTTP status) and a ServerError for a refusal the server
 * explained in its error body.
 */
using Newtonsoft.Json;

namespace TorroVel {
	public class Response {
	}

	public class CachedResponse : Response {
		public string status;

		[JsonIgnore]
		public virtual object CacheIdentifier {
			get { return string.Empty; }
		}

		public virtual void ExtraCache(Cache cache) {
		}
	}

	public class Error {
		public ConnectorErrorReason Reason { get; private set; }
		public string Message { get; private set; }

		public Error(ConnectorErrorReason reason, string message) {
			Reason = reason;
			Message = message;
		}

		public override string ToString() {
			return Reason + ": " + Message;
		}
	}

	public class ServerError : Error {
		public int Status { get; private set; }
		public string ServerMessage { get; private set; }

		public ServerError(int status, string serverMessage) : base(ConnectorErrorReason.InvalidHTTPStatusCode, serverMessage) {
			Status = status;
			ServerMessage = serverMessage;
		}

		public override string ToString() {
			return "server error " + Status + ": " + ServerMessage;
		}
	}

	/// <summary>
	/// GUI event ids sent by VelronoEvents.LogEvent as their int value.
	/// </summary>
	public enum Event {
		GuiStartup,
		GuiShown,
		GuiInteraction,
		GuiLeft,
		GuiError
	}

	public class KeyValue {
		public string key;
		public string value;
	}
}
