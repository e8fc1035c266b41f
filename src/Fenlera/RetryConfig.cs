using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenlera
{
	[JsonObject (MemberSerialization.OptIn)]
	public class RetryConfig
	{
		public enum RetryType
		{
			/// <summary>
			/// Used to go through a custom set of retry times (can be same time or increasing time)
			/// </summary>
			Custom,
			Recurring
		}
	
		[JsonProperty ("Key")] private string _key;
		[JsonProperty ("Type")] private string _typeStr;
		[JsonProperty ("Intervals")] private TimeSpanConfig[] _intervals;
		[JsonProperty ("MaxRetries")] private int _maxRetries;

		private RetryType? _type;

		public bool IsTimeToRetry ()
		{
			switch (Type) {
			case RetryType.Custom:
				return IsTimeToRetryLimited ();
			case RetryType.Recurring:
				return IsTimeToRetryRecurring ();
			}

			return false;
		}

		private RetryType Type {
			get {
				if (!_type.HasValue) {
					_type = EnumHelper.EnumFromString<RetryType> (_typeStr, RetryType.Custom, true);
				}

				return _type.Value;
			}
		}

		private bool IsTimeToRetryLimited ()
		{
			int intervalIndex = GetIntervalIndex ();

			//Allow retry if we have not scheduled the next retry (default behaviour)
			if (intervalIndex == -1) {
				return true;
			}

			//Check that the interval is valid
			if (intervalIndex >= 0 && intervalIndex < _intervals.Length) {
				return HasExceededTimeAtInterval (intervalIndex);
			}

			//Return false if we've scheduled a next retry but have gone over the allocated limit
			return false;
		}

		private bool IsTimeToRetryRecurring ()
		{
			int intervalIndex = GetIntervalIndex ();

			//Allow retry if we have not scheduled the next retry (default behaviour)
			if (intervalIndex == -1) {
				return true;
			}

			//Check where we are on the intervals
			if (intervalIndex >= _maxRetries) {    //We've got to or passed the retry limit
				return false;
			}

			//Allow retry based on the first interval
			return HasExceededTimeAtInterval (0);
		}

		private bool HasExceededTimeAtInterval (int interval)
		{
			DateTime retryTime = new DateTime ();
			if (PlayerPrefs.HasKey (_key)) {
				string retryTimeStr = PlayerPrefs.GetString (_key);
				retryTime = DateTime.Parse (retryTimeStr);

				//Add the offset to the retry time
				retryTime = retryTime.Add (_intervals [interval].ToTimeSpan ());
			}

			//Check whether the time has passed
			return DateTime.Now >= retryTime;
		}

		private int GetIntervalIndex ()
		{
			return PlayerPrefs.GetInt (_key + "Interval", -1);
		}

		public void ScheduleNextRetryTime ()
		{
			PlayerPrefs.SetString (_key, DateTime.Now.ToString ());

			int intervalIndex = GetIntervalIndex ();
			PlayerPrefs.SetInt (_key + "Interval", ++intervalIndex);
		}
	}
}
