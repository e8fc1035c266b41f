/*
 * Maps a locale string in language_REGION form to a currency code, using a fixed table built once
 * by the static constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// --------------------------------------------------------------------------
// ** namespace
// --------------------------------------------------------------------------

namespace Fenlera
{
	public static class CurrencyHelper
	{
		private static readonly Dictionary<string, string> SymbolsByCode;

		static CurrencyHelper()
		{
			SymbolsByCode = new Dictionary<string, string>();
			SymbolsByCode.Add("en_US", "USD");
			SymbolsByCode.Add("en_GB", "GBP");
			SymbolsByCode.Add("de_DE", "EUR");
			SymbolsByCode.Add("de_AT", "EUR");
			SymbolsByCode.Add("de_LI", "CHF");
			SymbolsByCode.Add("de_LU", "EUR");
			SymbolsByCode.Add("de_CH", "CHF");
			SymbolsByCode.Add("fr_FR", "EUR");
			SymbolsByCode.Add("es_ES", "EUR");
			SymbolsByCode.Add("it_IT", "EUR");
			SymbolsByCode.Add("it_CH", "CHF");
			SymbolsByCode.Add("en_CA", "CAD");
			SymbolsByCode.Add("fr_CA", "CAD");
			SymbolsByCode.Add("pt_BR", "BRL");
			SymbolsByCode.Add("en_AU", "AUD");
		}

		public static string GetCurrencyCode(string locale)
		{
			string currencyCode;
			// Keys are case-sensitive and TryGetValue leaves currencyCode null on a miss, so a
			// locale such as "fr_BE" or "en_us" logs an exception and returns "N/A" instead of
			// throwing; a null locale makes TryGetValue throw.
			SymbolsByCode.TryGetValue(locale, out currencyCode);

			if (string.IsNullOrEmpty(currencyCode) == false)
			{
				return currencyCode;
			}
			else
			{
				Debug.LogException(new Exception("Failed to find currency code for locale - " + locale));
				currencyCode = "N/A";
				return currencyCode;
			}
		}
	}
}
