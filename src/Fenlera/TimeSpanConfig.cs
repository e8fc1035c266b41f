/*
 * Duration read from JSON as optional days, hours, minutes and seconds, each treated as zero when
 * absent, combined into a TimeSpan.
 */
using System;
using Newtonsoft.Json;

namespace Fenlera
{
	[JsonObject (MemberSerialization.OptIn)]
	public class TimeSpanConfig
	{
		[JsonProperty ("Days")] private int? _days;
		[JsonProperty ("Hours")] private int? m_hours;
		[JsonProperty ("Minutes")] private int? m_minutes;
		[JsonProperty ("Seconds")] private int? m_seconds;

		public int Days { get { return _days != null ? _days.Value : 0; } }

		public int Hours { get { return m_hours != null ? m_hours.Value : 0; } }

		public int Minutes { get { return m_minutes != null ? m_minutes.Value : 0; } }

		public int Seconds { get { return m_seconds != null ? m_seconds.Value : 0; } }

		public TimeSpan ToTimeSpan ()
		{
			// The constructor normalises overflow: 90 minutes becomes 1 hour 30 minutes.
			return new TimeSpan (Days, Hours, Minutes, Seconds);
		}

		public override string ToString ()
		{
			return ToTimeSpan().ToString();
		}
	}
}
