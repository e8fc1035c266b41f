/*
 * Enable config read from JSON, with an extra whole-minute delay that is read-only once loaded.
 */
using System;
using Newtonsoft.Json;

namespace Fenlera
{
	[Serializable]
	[JsonObject (MemberSerialization.OptIn)]
	public class EnableDelayConfig : EnableConfig
	{
		[JsonProperty ("MinuteDelay")] private int _minuteDelay;

		public int MinuteDelay { get { return _minuteDelay; } }
	}
}
