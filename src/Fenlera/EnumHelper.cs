/*
 * Parses an enum member name into T by scanning every defined member, returning the supplied
 * default instead of throwing when nothing matches.
 */
using System;
using UnityEngine;

// --------------------------------------------------------------------------
// ** namespace
// --------------------------------------------------------------------------

namespace Fenlera
{
	public class EnumHelper
	{
		public static T EnumFromString<T>(string value, T defaultValue, bool ignoreCase = true)
		{
			T result = defaultValue;
			Array values = Enum.GetValues(typeof(T));

			foreach (T enumValue in values)
			{
				string name = Enum.GetName(typeof(T), enumValue);
				// Only names are compared, so a numeric string such as "1" falls back to the
				// default.
				if ((name != null) && (ignoreCase ? name.Equals(value, StringComparison.OrdinalIgnoreCase) : name == value))
				{
					result = enumValue;
					break;
				}
			}

			return result;
		}
	}
}
