/*
 * Reads typed client settings from one settings object kept in persistence, and refreshes that
 * object from the server after login. ReadClientSettings returns whatever is already stored and
 * queues a settings request; a successful reply overwrites the stored copy, so new values are seen
 * only by reads made after the reply arrives. Every getter rebuilds a key/value dictionary from
 * the stored properties list. It then parses the value, or returns the caller's default when there
 * are no settings or no such key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TorroVel;

namespace Bradenex {
	public class Common : Methods {

		private static RequestReceiver<Settings> rb;
		private const string PersistenceClientSettings = "client_settings"; // Client settings key

		// Initialize Common
		public static void Init()
		{
		}

		public static void InitOnLogin()
		{
			ReadClientSettings();
		}

		public static int GetClientProperty(string key, int def)
		{
			Dictionary<string, string> properties = ClientProperties;
			if(properties != null && properties.ContainsKey(key))
			{
				// int.Parse throws FormatException on a value such as "" or "12a". The default
				// covers only a missing key, not a malformed value.
				return int.Parse(properties[key]);
			}
			return def;
		}

		public static string GetClientProperty(string key, string def)
		{
			Dictionary<string, string> properties = ClientProperties;
			if(properties != null && properties.ContainsKey(key))
			{
				return properties[key];
			}
			return def;
		}

		public static int[] GetClientProperty(string key, int[] def)
		{
			Dictionary<string, string> properties = ClientProperties;
			if(properties != null && properties.ContainsKey(key))
			{
				List<int> ints = new List<int>();
				// Empty entries are kept, so "1,,2" yields an empty piece and int.Parse throws;
				// "1,2,3" gives {1, 2, 3}.
				foreach(string s in properties[key].Split(new string[] { "," }, StringSplitOptions.None))
				{
					ints.Add(int.Parse(s));
				}
				return ints.ToArray();
			}
			return def;
		}

		public static string[] GetClientProperty(string key, string[] def)
		{
			Dictionary<string, string> properties = ClientProperties;
			if(properties != null && properties.ContainsKey(key))
			{
				return properties[key].Split(new string[] { "," }, StringSplitOptions.None);
			}
			return def;
		}

		public static bool GetClientProperty(string key, bool def)
		{
			Dictionary<string, string> properties = ClientProperties;
			if(properties != null && properties.ContainsKey(key))
			{
				// Only the exact text "True" counts as true; "true" or "1" yields false rather
				// than the default.
				return properties[key] == "True";
			}
			return def;
		}

		public static Dictionary<string, string> ClientProperties // Get persisted client settings
		{
			get {
				Settings clientSettings = Persistence.Get<Settings>(PersistenceClientSettings);
				if(clientSettings == null || clientSettings.properties == null)
				{
					Debug.Log("Common - No persisted client settings");
					return null;
				}

				Dictionary<string, string> properties = new Dictionary<string, string>();
				foreach(Settings.SettingProperty sp in clientSettings.properties)
				{
					// Entries with a null or empty key are skipped; a repeated key makes
					// Dictionary.Add throw ArgumentException.
					if(sp != null && !string.IsNullOrEmpty(sp.key))
						properties.Add(sp.key, sp.value);
				}
				return properties;
			}
		}

		public static List<Settings.BannerCampaign> BannerCampaigns // Get persisted banner campaigns
		{
			get {
				Settings clientSettings = Persistence.Get<Settings>(PersistenceClientSettings);
				if(clientSettings == null)
				{
					Debug.Log("Common - No persisted client settings");
					return null;
				}
				return clientSettings.bannerCampaigns;
			}
		}

		public static Settings ReadClientSettings()
		{
			var existingSettings = Persistence.Get<Settings>(Common.PersistenceClientSettings);
			// The callback stores the server's settings only when there is no error; on error the
			// stored copy stays as it was.
			QueueExecutor.QueueRequest(new RequestSettings(), new RequestReceiver<Settings>((settings, error) => {
				if(error == null)
				{
					Persistence.Put(Common.PersistenceClientSettings, settings);
				}
			}));
			if(existingSettings == null)
			{
				return null;
			}
			return existingSettings;
		}
	}
}
