// Engine stand-in: the engine's own object registry, life cycle calls, Invoke timers and reflected messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal class EngineInvoke { public MonoBehaviour target; public string method; public float time, repeat; }

	internal static class EngineScene
	{
		public static List<GameObject> Objects = new List<GameObject>();
		public static List<Transform> Roots = new List<Transform>();
		public static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		public static List<EngineInvoke> Invokes = new List<EngineInvoke>();
		static List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();

		public static void Register(GameObject go) { Objects.Add(go); Roots.Add(go.transform); }

		public static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject go)
		{
			var list = new List<KeyValuePair<GameObject, bool>>();
			foreach (var t in Subtree(go.transform)) list.Add(new KeyValuePair<GameObject, bool>(t.m_gameObject, t.m_gameObject.activeInHierarchy));
			return list;
		}
		public static void ApplyActivation(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var kv in before)
			{
				var g = kv.Key;
				bool now = g.activeInHierarchy;
				if (g.m_destroyed || now == kv.Value) continue;
				foreach (var c in g.m_components.ToArray())
				{
					if (now && c is Animation anim) anim.OnActivated();
					if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
					if (now)
					{
						if (!mb.m_awoken) Wake(mb);
						else if (mb.m_enabled) Call(mb, "OnEnable");
					}
					else
					{
						if (mb.m_awoken && mb.m_enabled) Call(mb, "OnDisable");
						EngineCoroutines.StopOwner(mb);
					}
				}
			}
		}
		public static List<Transform> Subtree(Transform root)
		{
			var list = new List<Transform> { root };
			foreach (var c in root.m_children.ToArray()) list.AddRange(Subtree(c));
			return list;
		}

		public static void Wake(MonoBehaviour mb)
		{
			mb.m_awoken = true;
			Call(mb, "Awake");
			if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}
		public static bool Runnable(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_awoken && mb.m_enabled && mb.m_gameObject.activeInHierarchy; }

		public static void Call(MonoBehaviour mb, string name)
		{
			var m = EngineMessages.Find(mb.GetType(), name, 0);
			if (m != null) EngineMessages.Invoke(mb, m, null);
		}

		public static void ScheduleDestroy(Object obj, float t) { s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void RunPendingDestroys(bool all)
		{
			var due = s_pendingDestroy.Where(kv => all || kv.Value <= Time.time).Select(kv => kv.Key).ToList();
			s_pendingDestroy = s_pendingDestroy.Where(kv => !(all || kv.Value <= Time.time)).ToList();
			foreach (var o in due) DestroyNow(o);
		}

		public static void DestroyNow(Object o)
		{
			if (!o || o.m_destroying) return;
			o.m_destroying = true;
			if (o is GameObject g) DestroyObject(g);
			else if (o is Transform) { o.m_destroying = false; Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); }
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_awoken && mb.m_enabled && mb.m_gameObject.activeInHierarchy) Call(mb, "OnDisable");
					if (mb.m_awoken) Call(mb, "OnDestroy");
				}
				Kill(c);
				c.m_gameObject?.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}
		static void DestroyObject(GameObject g)
		{
			var all = Subtree(g.transform).Select(t => t.m_gameObject).ToList();
			foreach (var go in all) { go.m_destroying = true; foreach (var c in go.m_components) c.m_destroying = true; }
			foreach (var go in all)
				if (go.activeInHierarchy)
					foreach (var c in go.m_components.ToArray())
						if (c is MonoBehaviour mb && mb.m_awoken && mb.m_enabled && !mb.m_destroyed) Call(mb, "OnDisable");
			foreach (var go in all)
				foreach (var c in go.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy");
			var t0 = g.transform;
			if (t0.m_parent != null) t0.m_parent.m_children.Remove(t0); else Roots.Remove(t0);
			foreach (var go in Subtree(t0).Select(t => t.m_gameObject).Union(all))
			{
				go.m_destroyed = true;
				foreach (var c in go.m_components) Kill(c);
			}
			Objects.RemoveAll(x => x.m_destroyed);
		}
		static void Kill(Component c)
		{
			c.m_destroyed = true;
			if (c is MonoBehaviour mb)
			{
				Behaviours.Remove(mb);
				EngineCoroutines.StopOwner(mb);
				Invokes.RemoveAll(i => i.target == mb);
			}
		}

		public static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			Invokes.Add(new EngineInvoke { target = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		public static void RunInvokes()
		{
			foreach (var i in Invokes.ToArray())
			{
				if (i.time > Time.time || !Invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.time += i.repeat; else Invokes.Remove(i);
				if (i.target.m_destroyed) { Invokes.Remove(i); continue; }
				var m = EngineMessages.Find(i.target.GetType(), i.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called."); Invokes.Remove(i); continue; }
				EngineMessages.Invoke(i.target, m, null);
			}
		}

		public static void UnloadScene()
		{
			foreach (var t in Roots.ToArray())
				if (!t.m_gameObject.m_dontDestroy) Object.Destroy(t.m_gameObject);
		}

		public static void Clear()
		{
			foreach (var t in Roots.ToArray()) DestroyNow(t.m_gameObject);
			foreach (var go in Objects) { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
			Objects.Clear(); Roots.Clear(); Behaviours.Clear(); Invokes.Clear(); s_pendingDestroy.Clear();
		}

		static Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		public static Type FindType(string name)
		{
			if (s_types.TryGetValue(name, out var t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); } catch { }
				if (t != null) break;
			}
			return s_types[name] = t;
		}
	}

	internal static class EngineMessages
	{
		static Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();

		public static MethodInfo Find(Type type, string name, int maxParams = 1)
		{
			var key = (type, name, maxParams);
			if (s_cache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= maxParams && !m.IsGenericMethodDefinition)
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			return s_cache[key] = found;
		}

		public static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			try
			{
				var ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					var pt = ps[0].ParameterType;
					args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
				}
				var r = m.Invoke(m.IsStatic ? null : mb, args);
				// Any message whose method returns an IEnumerator starts a coroutine here, Awake
				// and Update included, while Unity allows this only for some messages such as
				// Start and reports an error for Update.
				if (r is IEnumerator e && mb && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy) EngineCoroutines.Start(mb, e, m.Name);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, mb); }
			catch (Exception ex) { Debug.LogException(ex, mb); }
			return null;
		}

		public static bool Send(GameObject go, string name, object value)
		{
			if (!go || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
				var m = value == null ? Find(mb.GetType(), name, 0) ?? Find(mb.GetType(), name) : Find(mb.GetType(), name);
				if (m == null) continue;
				any = true;
				Invoke(mb, m, value);
			}
			return any;
		}
	}
}
