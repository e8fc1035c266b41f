// Stand-in for UnityEngine.Networking (UnityWebRequest, UploadHandlerRaw, DownloadHandlerBuffer,
// UnityWebRequestAsyncOperation): real HTTP through HttpClient on a thread-pool task; isDone turns true when it ends.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public partial class UploadHandler : IDisposable
	{
		/// <summary>
		/// SendWebRequest starts Send on a thread-pool task. Send fills responseCode, result, error
		/// and the download handler's data there, then sets m_done last. The async operation polls
		/// m_done to learn when the request ends. Results therefore change off the main thread,
		/// unlike Unity.
		/// </summary>
		public byte[] data { get; protected set; }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public partial class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}

	public partial class DownloadHandler : IDisposable
	{
		public byte[] data { get; internal set; }
		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}

	public partial class DownloadHandlerBuffer : DownloadHandler { }

	public partial class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public partial class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";

		public enum Result { Success = 1, ConnectionError, ProtocolError }

		static readonly HttpClient s_client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>();
		volatile bool m_done;

		public UnityWebRequest(string url, string method = kHttpVerbGET)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; set; }
		public string method { get; set; } = kHttpVerbGET;
		public int timeout { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public bool isDone { get { return m_done; } }
		public long responseCode { get; private set; }
		public string error { get; private set; }
		public Result result { get; private set; }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }

		public void SetRequestHeader(string name, string value) { m_requestHeaders[name] = value; }
		public string GetRequestHeader(string name) { string value; return m_requestHeaders.TryGetValue(name, out value) ? value : null; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation { webRequest = this };
			operation.m_Poll = () => m_done;
			Task.Run(Send);
			return operation;
		}

		async Task Send()
		{
			try
			{
				using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url))
				using (System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource())
				{
					if (timeout > 0)
					{
						cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
					}
					if (uploadHandler != null && uploadHandler.data != null)
					{
						message.Content = new ByteArrayContent(uploadHandler.data);
						string type = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
						message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
					}
					foreach (KeyValuePair<string, string> header in m_requestHeaders)
					{
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null && header.Key != "Content-Type")
						{
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					using (HttpResponseMessage response = await s_client.SendAsync(message, cancel.Token))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync();
						responseCode = (long)response.StatusCode;
						if (downloadHandler != null)
						{
							downloadHandler.data = body;
							downloadHandler.isDone = true;
						}
						result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
						error = responseCode >= 400 ? "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase : null;
					}
				}
			}
			catch (Exception e)
			{
				result = Result.ConnectionError;
				// Failures give the exception's own message, not Unity's error strings. The one
				// exception is a cancelled send, which gives "Request timeout".
				error = e is OperationCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
			}
			m_done = true;
		}

		/// <summary>
		/// Unity's Dispose aborts a request that is still running. Here the task keeps going, and
		/// only the handlers' empty Dispose methods are called.
		/// </summary>
		public void Dispose()
		{
			if (disposeDownloadHandlerOnDispose && downloadHandler != null)
			{
				downloadHandler.Dispose();
			}
			if (disposeUploadHandlerOnDispose && uploadHandler != null)
			{
				uploadHandler.Dispose();
			}
		}
	}
}
