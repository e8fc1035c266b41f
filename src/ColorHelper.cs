/*
 * Converts six-digit hex colour strings, optionally prefixed with '#' or '0x', into opaque Color32
 * values, rejecting strings whose length doesn't fit their prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// --------------------------------------------------------------------------
// ** no namespace
// --------------------------------------------------------------------------

public static class ColorHelper
{
	public static Color32 HexToColor(string hex)
	{
		if (IsHexColorValid(hex) == false)
		{
			throw new InvalidOperationException("Invalid hex");
		}

		// Remove the # symbol if it is there.
		if (hex.StartsWith("#"))
		{
			hex = hex.Remove(0, 1);
		}
		// Remove the 0x
		else if (hex.StartsWith("0x"))
		{
			hex = hex.Remove(0, 2);
		}

		// Channels are two hex digits each in RRGGBB order, e.g. "#FF8000" gives r=255, g=128,
		// b=0; alpha is always 255.
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, 255);
	}

	public static bool IsHexColorValid(string hex)
	{
		return !string.IsNullOrEmpty(hex) && ((hex.Length == 6 && !hex.StartsWith("#") && !hex.StartsWith("0x")) || (hex.StartsWith("#") && hex.Length == 7) || (hex.StartsWith("0x") && hex.Length == 8));
	}
}
