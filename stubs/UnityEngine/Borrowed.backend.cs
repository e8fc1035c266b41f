// Borrowed minimal declarations (owners: core, engine2); deleted at merge.
namespace UnityEngine
{
	public partial class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.WriteLine(message); }
		public static void LogError(object message) { System.Console.WriteLine(message); }
	}
}

namespace UnityEngine.Networking
{
	public partial class UploadHandler { }
	public partial class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { } }
	public partial class DownloadHandler { public string text { get { return null; } } }
	public partial class DownloadHandlerBuffer : DownloadHandler { }
	public partial class UnityWebRequest
	{
		public UnityWebRequest(string url, string method) { }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public void SetRequestHeader(string name, string value) { }
		public void SendWebRequest() { }
		public bool isDone { get { return false; } }
		public bool isNetworkError { get { return false; } }
		public long responseCode { get { return 0; } }
		public string error { get { return null; } }
	}
}
