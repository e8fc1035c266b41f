/*
 * Connector-wide JSON settings and the type transitions TypeTransitionConverter asks for: a type
 * mapped in s_typeTransitions is read as the type it was mapped to (none is mapped).
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorroVel {
	public static class Velrono {
		private static Dictionary<Type, Type> s_typeTransitions = new Dictionary<Type, Type>();

		public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings {
			Converters = new List<JsonConverter> { new TypeTransitionConverter() }
		};

		public static bool HasTypeTransition(Type type) {
			return s_typeTransitions.ContainsKey(type);
		}

		public static Type TypeTransition(Type type) {
			return s_typeTransitions[type];
		}
	}
}
