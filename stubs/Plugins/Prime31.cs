// Stand-in for Prime31 Etcetera for Android (local notifications): EtceteraAndroid, AndroidNotificationConfiguration,
// EtceteraAndroidManager. Scheduled notifications are kept in EtceteraAndroid.scheduledNotifications.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public partial class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string smallIcon;
		public string largeIcon;
		public int requestCode;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	public static partial class EtceteraAndroid
	{
		public static readonly List<AndroidNotificationConfiguration> scheduledNotifications = new List<AndroidNotificationConfiguration>();

		// The data of the notification the app was started from, if any (the device sets it; delivered once).
		public static string launchNotificationData;

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			config.requestCode = scheduledNotifications.Count + 1;
			scheduledNotifications.Add(config);
			return config.requestCode;
		}

		public static void checkForNotifications()
		{
			string data = launchNotificationData;
			launchNotificationData = null;
			if (data != null)
			{
				EtceteraAndroidManager.RaiseNotificationReceived(data);
			}
		}
	}

	public partial class EtceteraAndroidManager
	{
		public static event Action<string> notificationReceivedEvent;

		internal static void RaiseNotificationReceived(string data)
		{
			if (notificationReceivedEvent != null)
			{
				notificationReceivedEvent(data);
			}
		}
	}
}
