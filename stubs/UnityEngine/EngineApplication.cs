// Stand-in for UnityEngine's Application, Debug, LogType, SystemInfo, Screen and PlayerPrefs (an Android phone held
// upright; the data folder is $GAME_DATA_DIR, else ~/.game-standin-data; PlayerPrefs live in a file in it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Reports fixed values for a device that is always playing as an Android player, not the
	/// editor. Debug calls print to the console, then raise both log events on the caller's thread.
	/// </summary>
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Unity raises logMessageReceived only on the main thread. Here Log raises it, and this
		/// threaded event, on whichever thread logged.
		/// </summary>
		public static event LogCallback logMessageReceivedThreaded;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.standin.game";
		public static int targetFrameRate { get; set; } = -1;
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

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return StandIn.Scenes.IsRegistered(levelName);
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
		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message) { Application.Log(Text(message), string.Empty, LogType.Log); }
		public static void LogWarning(object message) { Application.Log(Text(message), string.Empty, LogType.Warning); }
		public static void LogError(object message) { Application.Log(Text(message), Environment.StackTrace, LogType.Error); }

		public static void LogException(Exception exception)
		{
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}
	}

	public static partial class SystemInfo
	{
		/// <summary>
		/// This gives the host's machine name, while Unity gives the device's model string.
		/// </summary>
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
	}

	public sealed partial class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	// Each value is kept as text with a type letter ("i:5", "s:text") in a JSON file, written on every change.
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
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key, 'i');
			return value == null ? defaultValue : int.Parse(value);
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

		public static void Save()
		{
			Dictionary<string, string> values = Values;
			File.WriteAllText(s_file, JsonSerializer.Serialize(values));
		}
	}
}
