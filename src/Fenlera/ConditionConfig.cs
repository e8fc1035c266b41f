/*
 * Condition read from JSON that looks up an evaluator by identifier and passes it the operator and
 * value; an unknown identifier counts as not met.
 */
using System;
using Newtonsoft.Json;

namespace Fenlera
{
	[Serializable]
	[JsonObject (MemberSerialization.OptIn)]
	public class ConditionConfig
	{
		[JsonProperty ("Identifier")] private string _identifierStr;
		[JsonProperty ("Operator")] private string _operator;
		[JsonProperty ("Value")] private object _value;

		public bool HasMetCondition ()
		{
			IConditionEvaluator ce = ConditionRegistry.GetConditionEvaluator (_identifierStr);
			return ce != null && ce.Evaluate (_operator, _value);
		}
	}
}
