/*
 * Marks a type with the identifier under which ConditionRegistry registers an instance of it.
 */
using System;

namespace Fenlera
{
	public class ConditionIdentifierStubAttribute : Attribute
	{
		private readonly string _identifier;

		public ConditionIdentifierStubAttribute (string identifier)
		{
			_identifier = identifier;
		}

		public string GetIdentifier ()
		{
			return _identifier;
		}
	}
}
