using System;
using System.Linq;
using Newtonsoft.Json;

namespace Fenlera
{
	[Serializable]
	[JsonObject (MemberSerialization.OptIn)]
	public class EnableConfig
	{
		[JsonProperty ("Enabled")] private bool _enabled;
		[JsonProperty ("Conditions")] private ConditionConfig[] m_conditions;

		public bool Enabled { get { return _enabled; } }

		[JsonIgnore]
		public ConditionConfig[] Conditions { get { return m_conditions; } }

		public bool HasConditons {
			get {
				return Conditions != null;
			}
		}

		public bool HasMetConditions {
			get {
				return Conditions.Aggregate (true, (current, condition) => current & condition.HasMetCondition ());
			}
		}

		public bool IsEnabledAndHasMetConditions {
			get {
				//Check to see if it's enabled at all
				if (!Enabled) {
					return false;
				}

				//Defers check - if it's enabled and there are no conditions then it's enabled
				return !HasConditons || HasMetConditions;
			}
		}
	}
}
