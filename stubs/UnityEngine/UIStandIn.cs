// Stand-in's own entry points (not Unity API): UserInput.Click delivers a click to a named object the way
// uGUI's event system would; ScreenDump.Lines lists the texts and buttons on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static partial class UserInput
	{
		// Tried in order, after uGUI's handlers, until one takes the click.
		public static List<Func<GameObject, bool>> ClickHandlers = new List<Func<GameObject, bool>>();

		// Finds the active object named nameOrPath (or whose path from its root ends with it; "(Clone)" may be
		// left out), the newest one if several, preferring one a pointer handler takes; then sends it pointer
		// down, up and click (each to the first object up its parents that handles it), or hands it on to
		// ClickHandlers. Returns false, saying why, when nothing takes the click.
		public static bool Click(string nameOrPath)
		{
			GameObject target = null;
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				if (!t.gameObject.activeInHierarchy || !ScreenDump.Matches(t, nameOrPath))
					continue;
				if (target == null || HasHandler(t.gameObject) || !HasHandler(target))
					target = t.gameObject;
			}
			if (target == null)
				return Fail(nameOrPath, "no active object has that name or path");

			string why = "nothing there takes a click";
			if (HasHandler(target))
			{
				why = Blocker(target);
				if (why == null)
				{
					PointerEventData data = new PointerEventData(EventSystem.current) { clickCount = 1, pointerPress = target };
					bool taken = Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
					taken |= Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
					taken |= Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
					if (taken)
						return true;
					why = "not interactable";
				}
			}
			foreach (Func<GameObject, bool> handler in ClickHandlers.ToArray())
				if (handler(target))
					return true;
			return Fail(ScreenDump.PathOf(target.transform), why);
		}

		private static bool Fail(string what, string why)
		{
			Console.WriteLine("UserInput.Click(" + what + "): " + why);
			return false;
		}

		private static IEnumerable<MonoBehaviour> Handlers<T>(Transform t)
		{
			return t.GetComponents<MonoBehaviour>().Where(c => c is T && c.isActiveAndEnabled);
		}

		private static bool HasHandler(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (Handlers<IEventSystemHandler>(t).Any())
					return true;
			return false;
		}

		// Why raycasts would miss go: a CanvasGroup not blocking raycasts above it, or (for a world object, outside
		// any Canvas) no active PhysicsRaycaster whose eventMask holds its layer.
		private static string Blocker(GameObject go)
		{
			CanvasGroup group = CanvasGroup.Governing(go.transform, true).Find(g => !g.blocksRaycasts);
			if (group != null)
				return "input blocked by the CanvasGroup on " + ScreenDump.PathOf(group.transform);
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.GetComponents<Canvas>().Length > 0)
					return null;
			PhysicsRaycaster[] rays = Object.FindObjectsOfType<PhysicsRaycaster>().Where(r => r.isActiveAndEnabled).ToArray();
			if (rays.Length > 0 && !rays.Any(r => (r.eventMask.value & (1 << go.layer)) != 0))
				return "its layer " + go.layer + " is masked out of the PhysicsRaycaster's eventMask";
			return null;
		}

		// Calls every handler of type T on the first object up from go that has one; true if one could act.
		private static bool Send<T>(GameObject go, Action<T> call)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				MonoBehaviour[] handlers = Handlers<T>(t).ToArray();
				if (handlers.Length == 0)
					continue;
				bool taken = false;
				foreach (MonoBehaviour h in handlers)
				{
					taken |= !(h is Selectable s) || (s.IsActive() && s.IsInteractable());
					call((T)(object)h);
				}
				return taken;
			}
			return false;
		}
	}

	public static partial class ScreenDump
	{
		// Each gives the text a component shows, or null.
		public static List<Func<Component, string>> TextReaders = new List<Func<Component, string>>();

		// "path: text" for each active enabled non-empty Text, "path [button]" for each active interactable
		// Button or Toggle, plus what TextReaders find; sorted by path. What a CanvasGroup fades out (alpha 0) is left out.
		public static List<string> Lines()
		{
			List<KeyValuePair<string, string>> lines = new List<KeyValuePair<string, string>>();
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
			{
				if (!t.gameObject.activeInHierarchy || CanvasGroup.Governing(t, false).Exists(g => g.alpha <= 0f))
					continue;
				string path = PathOf(t);
				foreach (Component c in t.GetComponents<Component>())
				{
					string line = null;
					if (c is Text text)
						line = text.isActiveAndEnabled && text.text.Length > 0 ? ": " + text.text : null;
					else if (c is Button || c is Toggle)
						line = ((Selectable)c).IsActive() && ((Selectable)c).IsInteractable() ? " [button]" : null;
					else
						foreach (Func<Component, string> reader in TextReaders)
							line = line ?? (reader(c) is string s ? ": " + s : null);
					if (line != null)
						lines.Add(new KeyValuePair<string, string>(path, path + line.Replace("\n", "\\n")));
				}
			}
			return lines.OrderBy(l => l.Key, StringComparer.Ordinal).Select(l => l.Value).ToList();
		}

		public static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		internal static bool Matches(Transform t, string nameOrPath)
		{
			string path = PathOf(t);
			foreach (string p in new[] { path, path.Replace("(Clone)", "") })
				if (p == nameOrPath || p.EndsWith("/" + nameOrPath, StringComparison.Ordinal))
					return true;
			return false;
		}
	}
}
