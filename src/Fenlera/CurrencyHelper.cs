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
		private static readonly Dictionary<string, string> CurrencyCodesByLocale;

		static CurrencyHelper()
		{
			CurrencyCodesByLocale = new Dictionary<string, string>();
			CurrencyCodesByLocale.Add("en_US", "USD");
			CurrencyCodesByLocale.Add("en_GB", "GBP");
			CurrencyCodesByLocale.Add("de_DE", "EUR");
			CurrencyCodesByLocale.Add("de_AT", "EUR");
			CurrencyCodesByLocale.Add("de_LI", "CHF");
			CurrencyCodesByLocale.Add("de_LU", "EUR");
			CurrencyCodesByLocale.Add("de_CH", "CHF");
			CurrencyCodesByLocale.Add("fr_FR", "EUR");
			CurrencyCodesByLocale.Add("es_ES", "EUR");
			CurrencyCodesByLocale.Add("it_IT", "EUR");
			CurrencyCodesByLocale.Add("it_CH", "CHF");
			CurrencyCodesByLocale.Add("en_CA", "CAD");
			CurrencyCodesByLocale.Add("fr_CA", "CAD");
			CurrencyCodesByLocale.Add("pt_BR", "BRL");
			CurrencyCodesByLocale.Add("en_AU", "AUD");
		}

		public static string GetCurrencyCode(string locale)
		{
			string currencyCode;
			// Keys are case-sensitive and TryGetValue leaves currencyCode null on a miss, so a
			// locale such as "fr_BE" or "en_us" logs an exception and returns "N/A" instead of
			// throwing; a null locale makes TryGetValue throw.
			CurrencyCodesByLocale.TryGetValue(locale, out currencyCode);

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
