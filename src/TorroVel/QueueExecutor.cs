/*
 * Sends queued requests to the server one at a time, in the order queued, from Update. A request
 * whose API attribute says requiresLogin waits in the queue until a session is set. Each request is
 * POSTed as JSON to baseUrl + its uri with the app key, user id, session and device details in
 * headers. A 200 answer is read into the request's response type; another status with a body
 * {"error": message} becomes a ServerError. The receiver is called first, then, on success, every
 * listener of the request type. Persisted requests are also stored in the persistence until the
 * server has answered them, and QueuePersistedRequests queues again those not in the queue.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TorroVel {
	public class QueueExecutor {
		private const string PersistedRequestsKey = "queue_persisted_requests";

		private class QueuedRequest {
			public string id;
			public string type;
			public string body;
			[JsonIgnore] public Type requestType;
			[JsonIgnore] public Type responseType;
			[JsonIgnore] public APIAttribute api;
			[JsonIgnore] public Action<Response, Error> receiver;
		}

		public string Version { get; set; }
		public string Locale { get; set; }
		public string Platform { get; set; }
		public string UserAgent { get; set; }
		public string DeviceModel { get; set; }
		public string OSVersion { get; set; }
		public long UserId { get; set; }
		public string Session { get; set; }

		private string m_baseUrl;
		private string m_appKey;
		private IPersistence m_persistence;
		private HttpExecutor m_httpExecutor;
		private List<QueuedRequest> m_queue = new List<QueuedRequest>();
		private QueuedRequest m_current;
		private HttpResponse m_currentResponse;
		private Dictionary<Type, ResponseListener> m_listeners = new Dictionary<Type, ResponseListener>();

		public QueueExecutor(string baseUrl, string appKey, IPersistence persistence, HttpExecutor httpExecutor, byte[] sharedKey) {
			m_baseUrl = baseUrl;
			m_appKey = appKey;
			m_persistence = persistence;
			m_httpExecutor = httpExecutor;
		}

		public void ListenToRequests(ResponseListener listener, params Type[] requestTypes) {
			foreach(Type requestType in requestTypes) {
				ResponseListener listeners;
				m_listeners.TryGetValue(requestType, out listeners);
				m_listeners[requestType] = listeners + listener;
			}
		}

		public void QueueRequest<T>(Request<T> request, RequestReceiver<T> receiver = null) where T : Response {
			QueuedRequest queued = new QueuedRequest();
			queued.type = request.GetType().FullName + ", " + request.GetType().Assembly.GetName().Name;
			try {
				queued.body = JsonConvert.SerializeObject(request, Velrono.JsonSettings);
			} catch(JsonException e) {
				if(receiver != null) {
					receiver(null, new Error(ConnectorErrorReason.SerializationError, e.Message));
				}
				return;
			}
			Prepare(queued);
			if(receiver != null) {
				queued.receiver = (response, error) => receiver((T)response, error);
			}
			if(queued.api.persisted) {
				queued.id = Guid.NewGuid().ToString();
				List<QueuedRequest> stored = PersistedRequests;
				stored.Add(queued);
				m_persistence.Put(PersistedRequestsKey, stored);
			}
			m_queue.Add(queued);
		}

		public void QueuePersistedRequests() {
			foreach(QueuedRequest stored in PersistedRequests) {
				if(m_queue.Exists(queued => queued.id == stored.id) || (m_current != null && m_current.id == stored.id)) {
					continue;
				}
				if(Prepare(stored)) {
					m_queue.Add(stored);
				}
			}
		}

		public void Update() {
			while(true) {
				if(m_current != null) {
					if(!m_currentResponse.Done) {
						return;
					}
					QueuedRequest done = m_current;
					HttpResponse response = m_currentResponse;
					m_current = null;
					m_currentResponse = null;
					Complete(done, response);
				}
				QueuedRequest next = m_queue.Find(queued => !queued.api.requiresLogin || Session != null);
				if(next == null) {
					return;
				}
				m_queue.Remove(next);
				m_currentResponse = m_httpExecutor.Request(m_baseUrl + next.api.uri, Encoding.UTF8.GetBytes(next.body), Headers());
				m_current = next;
			}
		}

		private List<QueuedRequest> PersistedRequests {
			get { return m_persistence.Get<List<QueuedRequest>>(PersistedRequestsKey, null) ?? new List<QueuedRequest>(); }
		}

		/// <summary>
		/// Fills in what is read from the request class: its endpoint and flags and its response type.
		/// False for a stored request whose class no longer exists.
		/// </summary>
		private static bool Prepare(QueuedRequest queued) {
			queued.requestType = Type.GetType(queued.type);
			if(queued.requestType == null) {
				return false;
			}
			queued.api = queued.requestType.GetCustomAttribute<APIAttribute>();
			for(Type type = queued.requestType; type != null; type = type.BaseType) {
				if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Request<>)) {
					queued.responseType = type.GetGenericArguments()[0];
				}
			}
			return queued.api != null && queued.responseType != null;
		}

		private Dictionary<string, string> Headers() {
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["X-App-Key"] = m_appKey ?? string.Empty;
			headers["X-User-Id"] = UserId.ToString();
			headers["X-Session"] = Session ?? string.Empty;
			headers["X-Version"] = Version ?? string.Empty;
			headers["X-Locale"] = Locale ?? string.Empty;
			headers["X-Platform"] = Platform ?? string.Empty;
			headers["X-User-Agent"] = UserAgent ?? string.Empty;
			headers["X-Device-Model"] = DeviceModel ?? string.Empty;
			headers["X-OS-Version"] = OSVersion ?? string.Empty;
			return headers;
		}

		private void Complete(QueuedRequest queued, HttpResponse http) {
			Response response = null;
			Error error = null;
			string body = http.Body != null ? Encoding.UTF8.GetString(http.Body) : string.Empty;
			if(http.Error) {
				error = new Error(ConnectorErrorReason.ConnectionNotFound, http.ErrorMessage);
			} else if(http.Status == 200) {
				try {
					response = (Response)JsonConvert.DeserializeObject(body, queued.responseType, Velrono.JsonSettings);
				} catch(JsonException e) {
					error = new Error(ConnectorErrorReason.DeserializationError, e.Message);
				}
				if(response == null && error == null) {
					error = new Error(ConnectorErrorReason.DeserializationError, "empty response");
				}
			} else {
				string message = null;
				try {
					message = (string)JObject.Parse(body)["error"];
				} catch(JsonException) {
				}
				error = message != null ? new ServerError(http.Status, message) : new Error(ConnectorErrorReason.InvalidHTTPStatusCode, "HTTP " + http.Status);
			}
			if(error != null) {
				Debug.LogWarning("QueueExecutor: " + queued.api.uri + " failed, " + error);
			}

			// A persisted request is kept for a later try only when the server was not reached.
			if(queued.id != null && (error == null || error.Reason != ConnectorErrorReason.ConnectionNotFound)) {
				List<QueuedRequest> stored = PersistedRequests;
				stored.RemoveAll(entry => entry.id == queued.id);
				m_persistence.Put(PersistedRequestsKey, stored);
			}
			if(queued.receiver != null) {
				queued.receiver(response, error);
			}
			ResponseListener listeners;
			if(response != null && m_listeners.TryGetValue(queued.requestType, out listeners)) {
				listeners(queued.requestType, response);
			}
		}
	}
}
