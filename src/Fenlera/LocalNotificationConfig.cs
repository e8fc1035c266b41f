/*
 * Schedule for a local notification, read from JSON. The fire-offset mode string is parsed once
 * into an enum. IsEnabled requires a known mode, an enabled config whose conditions are met, and
 * an offset; GetFireDate adds the offset to the start of tomorrow or to now.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenlera
{
	[JsonObject (MemberSerialization.OptIn)]
	public class LocalNotificationConfig
	{
		public enum OffsetMode
		{
			Undefined,
			Midnight,
			AppClose
		}


		[JsonProperty ("FireOffsetMode")] private string _fireOffsetModeStr;
		[JsonProperty ("Enabled")] private EnableConfig _enabled;
		[JsonProperty ("FireOffset")] private TimeSpanConfig _fireOffset;

		private OffsetMode? _fireOffetMode;

		private OffsetMode FireOffsetMode {
			get {
				// An unknown or missing string caches Undefined, so the error below is logged on
				// every IsEnabled check.
				if (!_fireOffetMode.HasValue) {
					_fireOffetMode = EnumHelper.EnumFromString<OffsetMode> (_fireOffsetModeStr, OffsetMode.Undefined, true);
				}
				return _fireOffetMode.Value;
			}
		}

		public bool IsEnabled {
			get { 
				if (FireOffsetMode == OffsetMode.Undefined) {
					Debug.LogError ("[LocalNotificationConfig] FireOffsetMode is not set to a valid value");
					return false;
				}

				return _enabled != null && _enabled.IsEnabledAndHasMetConditions && _fireOffset != null;
			}
		}

		public DateTime GetFireDate ()
		{
			switch (FireOffsetMode) {
			case OffsetMode.Midnight:
				return DateTime.Today.AddDays (1).Add (_fireOffset.ToTimeSpan ());
			case OffsetMode.AppClose:
				return DateTime.Now.Add (_fireOffset.ToTimeSpan ());
			}

			return DateTime.Now;
		}
	}
}
