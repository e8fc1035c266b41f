// Stand-in for UnityEngine's Application, Debug, LogType, SystemInfo, Screen and PlayerPrefs (an Android phone held
// upright; the data folder is $GAME_DATA_DIR, else ~/.game-standin-data; PlayerPrefs live in a file in it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public enum SystemLanguage { English = 10, Unknown = 42 }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.standin.game";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		static string s_madePath;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-standin-data");
				}
				path = Path.GetFullPath(path);
				if (path != s_madePath)
				{
					Directory.CreateDirectory(path);
					s_madePath = path;
				}
				return path;
			}
		}

		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return StandIn.Scenes.IsRegistered(levelName);
		}

		public static void Quit()
		{
			if (quitting != null)
			{
				quitting();
			}
		}

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			if (type == LogType.Exception)
			{
				Console.WriteLine(stackTrace.Split('\n')[0]);
			}
			if (logMessageReceived != null)
			{
				logMessageReceived(condition, stackTrace, type);
			}
			if (logMessageReceivedThreaded != null)
			{
				logMessageReceivedThreaded(condition, stackTrace, type);
			}
		}
	}

	public static partial class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message) { Application.Log(Text(message), string.Empty, LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Log(Text(message), string.Empty, LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(Text(message), Environment.StackTrace, LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void LogException(Exception exception)
		{
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		public static void Assert(bool condition) { Assert(condition, "Assertion failed"); }

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Application.Log(Text(message), Environment.StackTrace, LogType.Assert);
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static partial class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string deviceUniqueIdentifier { get { return StandIn.Device.Id; } }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed partial class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
	}

	// Each value is kept as text with a type letter ("i:5", "f:0.5", "s:text") in a JSON file, written on every change.
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string s_file;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
				if (file != s_file)
				{
					s_file = file;
					s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return s_values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		static string Get(string key, char kind)
		{
			string value;
			return Values.TryGetValue(key, out value) && value[0] == kind ? value.Substring(2) : null;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key, 'i');
			return value == null ? defaultValue : int.Parse(value);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string value = Get(key, 'f');
			return value == null ? defaultValue : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			Dictionary<string, string> values = Values;
			File.WriteAllText(s_file, JsonSerializer.Serialize(values));
		}
	}
}
