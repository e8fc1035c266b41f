using UnityEngine;
using System.Collections.Generic;
using Utilities.SingletonPattern;

public class HighlightableUI : SingletonBehaviour {

	Dictionary< string, HighlightableHudElement > m_lookupTable = new Dictionary<string, HighlightableHudElement>();

	/// <summary>
	/// Registers the element.
	/// </summary>
	/// <param name="elName">El name.</param>
	/// <param name="element">Element.</param>
	public void RegisterElement( string elName, HighlightableHudElement element )
	{
		m_lookupTable[ elName ] = element;
	}


	/// <summary>
	/// Des the register element.
	/// </summary>
	/// <param name="elName">El name.</param>
	/// <param name="element">Element.</param>
	public void DeRegisterElement( string elName, HighlightableHudElement element )
	{
		if ( m_lookupTable.ContainsKey( elName ) == true &&
		     m_lookupTable[ elName ] == element )
		{
			m_lookupTable.Remove( elName );
		}
	}

	/// <summary>
	/// Gets the element.
	/// </summary>
	/// <returns>The element.</returns>
	/// <param name="refName">Reference name.</param>
	public HighlightableHudElement GetElement( string refName )
	{
		HighlightableHudElement returnVal = null;
		m_lookupTable.TryGetValue( refName, out returnVal );

		return returnVal;
	}
}
