// Stand-in for UnityEngine's AndroidJavaClass/AndroidJavaObject: answers, from this machine, the Java calls the game
// makes (default locale, package name and version, the secure ANDROID_ID); StandIn.Device keeps that id in a file.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		readonly string m_className;

		/// <summary>
		/// The constructor arguments are ignored and no Java object is made, unlike Unity, which
		/// passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_className = className;
		}

		public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, args); }
		public T Get<T>(string fieldName) { return (T)Answer(fieldName, null); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Answer(methodName, args); }
		public T GetStatic<T>(string fieldName) { return (T)Answer(fieldName, null); }
		/// <summary>
		/// Dispose releases nothing here; Unity's Dispose frees the Java-side reference.
		/// </summary>
		public void Dispose() { }

		object Answer(string member, object[] args)
		{
			CultureInfo culture = CultureInfo.CurrentCulture.Name.Contains("-") ? CultureInfo.CurrentCulture : new CultureInfo("en-US");
			switch (m_className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.app.Activity.getContentResolver": return new AndroidJavaObject("android.content.ContentResolver");
				case "android.app.Activity.getPackageName": return Application.identifier;
				case "android.content.pm.PackageManager.getPackageInfo": return new AndroidJavaObject("android.content.pm.PackageInfo");
				case "android.content.pm.PackageInfo.versionName": return Application.version;
				case "java.util.Locale.getDefault": return new AndroidJavaObject("java.util.Locale");
				case "java.util.Locale.getLanguage": return culture.TwoLetterISOLanguageName;
				case "java.util.Locale.getCountry": return new RegionInfo(culture.Name).TwoLetterISORegionName;
				case "android.provider.Settings$Secure.ANDROID_ID": return "android_id";
				case "android.provider.Settings$Secure.getString": return (string)args[1] == "android_id" ? StandIn.Device.Id : null;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_className + "." + member);
		}
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public partial class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}
}

namespace UnityEngine.StandIn
{
	// The device's id: 16 hex digits made once per data folder and kept in its file "device_id".
	public static partial class Device
	{
		public static string Id
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(file))
				{
					File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
				}
				return File.ReadAllText(file).Trim();
			}
		}
	}
}
