/*
 * Marks a field for an inspector drawer, optionally naming an enum.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
	public EnumFlagAttribute()
	{}
	
	public EnumFlagAttribute(string name)
	{
		enumName = name;
	}
	
	public string enumName;
	
}
