/*
 * HttpExecutor over UnityWebRequest: POSTs the body with the given headers and hands back a response
 * that is polled until Done. Error means the server was not reached; an answer with any HTTP status
 * is not an Error, its Status and Body say what came back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace TorroVel {
	public class UnityHttpExecutor : HttpExecutor {
		public HttpResponse Request(string url, byte[] body, Dictionary<string, string> headers) {
			UnityWebRequest request = new UnityWebRequest(url, "POST");
			request.uploadHandler = new UploadHandlerRaw(body);
			request.downloadHandler = new DownloadHandlerBuffer();
			foreach(KeyValuePair<string, string> header in headers) {
				request.SetRequestHeader(header.Key, header.Value);
			}
			request.SendWebRequest();
			return new UnityHttpResponse(request);
		}

		private class UnityHttpResponse : HttpResponse {
			private UnityWebRequest m_request;

			public UnityHttpResponse(UnityWebRequest request) {
				m_request = request;
			}

			public bool Done { get { return m_request.isDone; } }
			public bool Error { get { return m_request.isNetworkError; } }
			public string ErrorMessage { get { return m_request.error; } }
			public int Status { get { return (int)m_request.responseCode; } }
			public byte[] Body { get { return Encoding.UTF8.GetBytes(m_request.downloadHandler.text ?? string.Empty); } }
		}
	}
}
