using System;

namespace Fenlera
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Converts an Unix timestamp to a local DateTime object
		/// </summary>
		/// <param name="unixTime">Unix time.</param>
		public static DateTime ToDateTimeFromUnix(this Int64 unixTime) {
			var unix = new DateTime(1970, 1, 1, 0, 0, 0); // Convert from Unix time to CRL time
			var localTime = unix.AddMilliseconds(unixTime);
			var timeOffset = localTime.GetUtcOffset();
			return localTime.Add(timeOffset);
		}

		public static DateTime ToDateTimeFromUnixUtc(this Int64 unixTime) {
			var unix = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // Convert from Unix time to CRL time
			var utcTime = unix.AddMilliseconds(unixTime);
			return utcTime;
		}

		public static Int64 ToUnixTime(this DateTime date) {
			var origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Milliseconds, as the ToDateTimeFromUnix converters read them; a local date is taken to UTC first.
			return Convert.ToInt64((date.ToUniversalTime() - origin).TotalMilliseconds);
		}

		public static TimeSpan GetUtcOffset(this DateTime utcDateTime) {
			return TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime);
		}
	}
}
