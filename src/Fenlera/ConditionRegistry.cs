/*
 * Maps identifier strings to evaluator instances, built lazily on the first lookup. The build
 * scans every loaded assembly for types carrying ConditionIdentifierStubAttribute and creates one
 * instance per identifier with the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fenlera
{
	public static class ConditionRegistry
	{
		private static readonly Dictionary<string, IConditionEvaluator> RegisteredStubs = new Dictionary<string, IConditionEvaluator> ();
		private static readonly List<string> RegisteredStubNames = new List<string> ();

		private static bool _initialised = false;

		private static void SetUp ()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] assemblyTypes;
				try {
					assemblyTypes = a.GetTypes ();
				} catch (ReflectionTypeLoadException e) {
					// Types that failed to load come back as null entries in e.Types; those are
					// filtered out below.
					assemblyTypes = e.Types;
				}
				foreach (Type t in assemblyTypes.Where (t => t != null)) {
					object[] attributes = t.GetCustomAttributes (typeof(ConditionIdentifierStubAttribute), false);
					if (attributes.Length > 0) {
						foreach (ConditionIdentifierStubAttribute attribute in attributes) {
							// A duplicate identifier overwrites the earlier instance but adds its
							// name again; a type that does not implement IConditionEvaluator
							// stores null.
							RegisteredStubs [attribute.GetIdentifier ()] = Activator.CreateInstance (t) as IConditionEvaluator;
							RegisteredStubNames.Add (attribute.GetIdentifier ());
						}
					}
				}
			}

			RegisteredStubNames.Sort ();
			_initialised = true;
		}

		public static IConditionEvaluator GetConditionEvaluator (string eligibilityCode)
		{
			IConditionEvaluator res = null;

			if (!_initialised) {
				SetUp ();
			}

			RegisteredStubs.TryGetValue (eligibilityCode, out res);

			return res;
		}
	}
}
