/*
 * Condition met when internet availability equals the boolean value; the operator is ignored.
 */
using System;

namespace Fenlera
{
	[ConditionIdentifierStub ("IsOnline")]
	public class IsOnlineCondition : IConditionEvaluator
	{
		public bool Evaluate (string operatr, object value)
		{
			return ConnectivityHelper.HasInternetConnection == Convert.ToBoolean (value);
		}
	}
}
