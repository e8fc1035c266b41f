/*
 * Reads device facts from the Android Java runtime through Unity's JNI wrappers and caches each in
 * a static field, so the bridge is called once per value unless the cache test fails again. Locale
 * and version start from a fallback ("en_US", "1.0") that the Java result replaces; the device id
 * starts empty. The advertising identifier returns an empty string until its flag is set.
 */
using UnityEngine;

namespace Bradenex {
	public class BradenexUtils {

		private static AndroidJavaObject GetActivity()
		{
			// The using disposes only the UnityPlayer class handle; the caller owns and disposes
			// the returned activity.
			using(var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				return unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}

		private static string locale = null;
		/// <summary>
		/// Gets the Phone's locale. Defaults to "en_US"
		/// </summary>
		public static string GetPhoneLocale()
		{
			// The cache test is on empty, so a Java exception leaves "en_US" cached for later
			// calls. For example, language "pt" and country "BR" give "pt_BR".
			if(string.IsNullOrEmpty(locale))
			{
				locale = "en_US";
				using (AndroidJavaClass jc = new AndroidJavaClass ("java.util.Locale")) {
					using (AndroidJavaObject defaultLocale = jc.CallStatic<AndroidJavaObject>("getDefault")) {
						string language = defaultLocale.Call<string>("getLanguage");
						string country = defaultLocale.Call<string>("getCountry");
						locale = language + "_" + country;
					}
				}
			}
			return locale;
		}

		private static string advertisingID;
		private static bool advertisingIDSet = false;
		/// <summary>
		/// Platform dependent
		/// </summary>
		public static string GetAdvertisingIdentifier()
		{
			if(!advertisingIDSet)
				return string.Empty;

			return advertisingID;
		}

		private static string version;
		public static string GetVersion()
		{
			if(string.IsNullOrEmpty(version))
			{
				// If a Java call throws, "1.0" stays cached and later calls return it.
				version = "1.0";
				using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using(var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						using(var packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
						{
							// Flags 0 asks getPackageInfo for no extra data; only versionName is
							// read.
							using(var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", activity.Call<string>("getPackageName"), 0))
							{
								version = packageInfo.Get<string>("versionName");
							}
						}
					} 
				}
			}
			return version;
		}

		/// <summary>
		/// Gets the device identifier.
		/// </summary>
		/// <returns>The device identifier.</returns>
		private static string deviceId;
		public static string GetDeviceId() {
			// Null means not yet read. Empty is stored first, so a throwing Java call is not
			// retried; a null from getString makes the next call try again.
			if(deviceId == null)
			{
				deviceId = string.Empty;
				using (AndroidJavaObject mActivity = GetActivity())
				{
					using (AndroidJavaObject mContentResolver = mActivity.Call<AndroidJavaObject> ("getContentResolver"))
					{
						using (AndroidJavaClass secure = new AndroidJavaClass ("android.provider.Settings$Secure"))
						{
							deviceId = secure.CallStatic<string> ("getString", mContentResolver, secure.GetStatic<string> ("ANDROID_ID"));
						}
					}
				}
			}
			return deviceId;
		}
	}
}
