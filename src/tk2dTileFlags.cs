/*
 * Tile flags use bits 24–26 only, so they combine freely and leave the lower 24 bits untouched.
 */
using System;

/// <summary>
/// flags that define tile information 
/// </summary>
[Flags]
public enum tk2dTileFlags
{
	None    = 0,
	FlipX   = 1 << 24,
	FlipY   = 1 << 25,		// FlipX and Y are equivalent to rotating 180 degrees, except they work for more than just squares
	Rot90   = 1 << 26,
}
