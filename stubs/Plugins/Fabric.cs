// Stand-in for Fabric Answers (Fabric.Answers): Answers.LogCustom prints each custom event with its attributes as
// "[telemetry] name {k=v,...}".
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
	public static partial class Answers
	{
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
		{
			IEnumerable<string> pairs = customAttributes == null ? Enumerable.Empty<string>() : customAttributes.Select(kv => kv.Key + "=" + kv.Value);
			Console.WriteLine("[telemetry] " + eventName + " {" + string.Join(",", pairs) + "}");
		}
	}
}
