// Stand-in for UnityEngine.Resources: assets come from the game's src/Resources folder.
//
// Folder: env GAME_RESOURCES_DIR, else the first `src/Resources` found walking up from the current directory,
// then from AppContext.BaseDirectory. Load(path, type) looks in this order, caching by path:
//   1. StandIn.Assets registered under the path, or under its last segment;
//   2. a TextAsset from any file `<path>.*` (text and bytes of the file);
//   3. a ScriptableObject from `<path>.json` (the type asked for, or the JSON's "$type");
//   4. for any other concrete Object type (Sprite, Texture2D, Material, AudioClip...): a blank placeholder
//      made by its constructor and named after the path's last segment. GameObjects/components: null.
// JSON asset format (Unity's serialization rules): one object whose keys are the serialized field names (public
// and [SerializeField] fields, through the base classes). Optional "$type": "ClassName" (short or full name)
// picks the class where the field or path does not tell it; "name" sets the asset name (default: file name).
//   - Object references: a string = asset name, found through StandIn.Assets.Find(name, fieldType), else by
//     loading the Resources file of that name (any folder); null or "" = none. An inline JSON object makes a
//     new ScriptableObject of the field's type (or its "$type") in place.
//   - [Serializable] classes and structs (Vector2/3, Color...: {"x":1,"y":2}): nested objects, "$type" allowed.
//   - Lists and arrays: JSON arrays. Enums: by name ("A, B" for flags) or number.
//   - Fields not given keep their constructor value; null strings/lists/serializable classes become empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static Dictionary<string, string> s_Index;
		static string s_Dir;

		internal static void ResetCache()
		{
			s_Cache.Clear();
			s_Index = null;
			s_Dir = null;
		}

		internal static string Folder
		{
			get
			{
				if (s_Dir != null)
					return s_Dir;
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(env) && Directory.Exists(env))
					return s_Dir = env;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
							return s_Dir = Path.Combine(d.FullName, "src", "Resources");
				return s_Dir = "";
			}
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = path.Replace('\\', '/');
			string key = path + (systemTypeInstance == typeof(TextAsset) ? "|text" : "");
			if (s_Cache.TryGetValue(key, out Object cached) && cached && systemTypeInstance.IsInstanceOfType(cached))
				return cached;
			string shortName = path.Substring(path.LastIndexOf('/') + 1);
			Object o = Assets.Find(path, systemTypeInstance) ?? Assets.Find(shortName, systemTypeInstance) ?? LoadFile(path, shortName, systemTypeInstance);
			if (o == null && !systemTypeInstance.IsAbstract && !typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(TextAsset)
				&& !typeof(GameObject).IsAssignableFrom(systemTypeInstance) && !typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(Object))
			{
				o = (Object)Serial.NewInstance(systemTypeInstance);
				o.name = shortName;
			}
			if (o != null)
				s_Cache[key] = o;
			return o;
		}

		static Object LoadFile(string path, string shortName, Type type)
		{
			string full = Path.Combine(Folder, path);
			string dir = Path.GetDirectoryName(full);
			if (Folder == "" || !Directory.Exists(dir))
				return null;
			string json = null, other = null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == shortName && !f.EndsWith(".meta"))
				{
					if (f.EndsWith(".json"))
						json = f;
					else
						other = other ?? f;
				}
			if (json == null && other == null)
				return null;
			if (type == typeof(TextAsset) || json == null)
			{
				if (!type.IsAssignableFrom(typeof(TextAsset)))
					return null;
				return new TextAsset(File.ReadAllBytes(other ?? json)) { name = shortName };
			}
			JObject jo = JObject.Parse(File.ReadAllText(json));
			Type t = JsonAssets.TypeOf(jo, type);
			if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t))
				return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(json)) { name = shortName } : null;
			ScriptableObject so = ScriptableObject.CreateInstance(t);
			so.name = shortName;
			s_Cache[path] = so;
			JsonAssets.Populate(so, jo, 0);
			return so;
		}

		// Finds a Resources file by its name without extension, in any folder; gives its path for Load.
		internal static string PathOf(string name)
		{
			if (s_Index == null)
			{
				s_Index = new Dictionary<string, string>();
				if (Folder != "")
					foreach (string f in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
					{
						string rel = Path.GetRelativePath(Folder, f).Replace('\\', '/');
						if (!rel.EndsWith(".meta"))
							s_Index.TryAdd(Path.GetFileNameWithoutExtension(f), rel.Substring(0, rel.Length - Path.GetExtension(f).Length));
					}
			}
			return s_Index.TryGetValue(name, out string p) ? p : null;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>(Engine.Find(type, true));
			foreach (Object o in Assets.All())
				if (o && type.IsInstanceOfType(o) && !list.Contains(o))
					list.Add(o);
			foreach (Object o in s_Cache.Values)
				if (o && type.IsInstanceOfType(o) && !list.Contains(o))
					list.Add(o);
			return Engine.ToArray(list, type);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	internal static class JsonAssets
	{
		internal static Type TypeOf(JObject jo, Type declared)
		{
			string name = (string)jo["$type"];
			Type t = name == null ? declared : TypeNames.Find(name, declared);
			return t == null || t.IsAbstract || t.IsInterface || t == typeof(object) ? null : t;
		}

		internal static void Populate(object target, JObject jo, int depth)
		{
			bool named = false;
			foreach (FieldInfo f in Serial.Fields(target.GetType()))
			{
				named |= f.Name == "name";
				if (jo.TryGetValue(f.Name, out JToken tok))
					f.SetValue(target, Read(tok, f.FieldType, depth));
			}
			// The engine's own types (AnimationCurve, Keyframe...) are written with their public API names.
			if (target.GetType().Assembly == typeof(Object).Assembly)
				foreach (PropertyInfo p in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
					if (p.CanWrite && p.GetIndexParameters().Length == 0 && jo.TryGetValue(p.Name, out JToken pt))
						p.SetValue(target, Read(pt, p.PropertyType, depth));
			if (!named && target is Object o && jo["name"] != null)
				o.name = (string)jo["name"];
			Serial.FillEmpty(target, depth);
		}

		static object Read(JToken tok, Type t, int depth)
		{
			if (tok.Type == JTokenType.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (tok is JObject inline)
				{
					Type it = TypeOf(inline, t);
					if (it == null || !typeof(ScriptableObject).IsAssignableFrom(it))
						return null;
					ScriptableObject so = ScriptableObject.CreateInstance(it);
					Populate(so, inline, depth + 1);
					return so;
				}
				string name = (string)tok;
				if (string.IsNullOrEmpty(name))
					return null;
				return Assets.Find(name, t) ?? Resources.Load(name.Contains('/') ? name : Resources.PathOf(name) ?? name, t);
			}
			if (t.IsEnum)
				return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
			if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal))
				return tok.ToObject(t);
			Type e = Serial.ElementType(t);
			if (e != null)
			{
				JArray ja = (JArray)tok;
				IList list = t.IsArray ? Array.CreateInstance(e, ja.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < ja.Count; i++)
				{
					object v = Read(ja[i], e, depth + 1);
					if (t.IsArray)
						list[i] = v;
					else
						list.Add(v);
				}
				return list;
			}
			if (!(tok is JObject jo))
				return tok.ToObject(t);
			Type ct = t.IsValueType ? t : TypeOf(jo, t);
			if (ct == null)
				return null;
			object o = Serial.NewInstance(ct);
			Populate(o, jo, depth + 1);
			return o;
		}
	}
}

namespace UnityEngine.StandIn
{
	// Types by short or full name across the loaded assemblies.
	public static partial class TypeNames
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		public static Type Find(string name, Type baseType)
		{
			string key = name + "|" + baseType.FullName;
			if (s_Types.TryGetValue(key, out Type found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t) && (found == null || t.FullName == name))
						found = t;
			}
			return s_Types[key] = found;
		}
	}
}
