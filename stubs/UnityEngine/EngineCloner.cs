// Engine stand-in: Instantiate's copy of an object tree, serialized fields copied, references inside the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class EngineCloner
	{
		static readonly Assembly s_engine = typeof(Object).Assembly;

		public static Object Clone(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component comp)
			{
				var go = (GameObject)Clone(comp.gameObject);
				int idx = comp.gameObject.m_components.IndexOf(comp);
				return go.m_components[idx];
			}
			if (!(original is GameObject src))
			{
				var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				// An Object that is neither a GameObject nor a Component gets every field copied
				// except NonSerialized ones, private fields included, while Unity's copy carries
				// only serialized fields.
				CopyFields(original, copy, new Dictionary<object, object>(), true, 0);
				copy.m_id = Object.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>();
			var trees = EngineScene.Subtree(src.transform);
			foreach (var t in trees)
			{
				var g = t.m_gameObject;
				var ng = new GameObject(g.name, true) { tag = g.tag, layer = g.layer };
				ng.m_activeSelf = g.m_activeSelf;
				map[g] = ng;
				map[t] = ng.transform;
				foreach (var c in g.m_components)
				{
					if (c is Transform) continue;
					var nc = (Component)Activator.CreateInstance(c.GetType(), true);
					nc.m_gameObject = ng;
					ng.m_components.Add(nc);
					map[c] = nc;
				}
			}
			foreach (var t in trees)
			{
				var nt = (Transform)map[t];
				// The root copy takes the source's local position, rotation and scale at the scene
				// root, while Unity's Instantiate keeps the source's world position and rotation.
				nt.localPosition = t.localPosition; nt.localRotation = t.localRotation; nt.localScale = t.localScale;
				if (t != src.transform) { nt.m_parent = (Transform)map[t.m_parent]; nt.m_parent.m_children.Add(nt); }
				foreach (var c in t.m_gameObject.m_components)
				{
					if (c is Transform) continue;
					var nc = (Component)map[c];
					CopyFields(c, nc, map, false, 0);
					if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				}
			}
			var root = (GameObject)map[src];
			root.name = src.name + "(Clone)";
			foreach (var t in trees)
			{
				var ng = (GameObject)map[t.m_gameObject];
				ng.m_isAsset = false;
				EngineScene.Objects.Add(ng);
			}
			EngineScene.Roots.Add(root.transform);
			foreach (var t in trees)
			{
				var ng = (GameObject)map[t.m_gameObject];
				foreach (var c in ng.m_components.ToArray())
					if (c is MonoBehaviour mb)
					{
						EngineScene.Behaviours.Add(mb);
						if (!mb.m_destroyed && !mb.m_awoken && ng.activeInHierarchy) EngineScene.Wake(mb);
					}
					else if (c is Animation anim && ng.activeInHierarchy) anim.OnActivated();
			}
			return root;
		}

		static bool IsStub(Type t) { return t.Assembly == s_engine || t.Assembly.GetName().Name == "Plugins"; }

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool allFields, int depth)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool all = allFields || IsStub(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly && !all) continue;
					if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					var v = f.GetValue(from);
					if (!all && v != null && !Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(v, map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			// Any struct passes and collections recurse, so nested lists and multidimensional
			// arrays are copied, while Unity serializes only Serializable or built-in structs and
			// skips such nested collections.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (v is Object)
				return map.TryGetValue(v, out var m) ? m : v;
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 7) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(CopyValue(x, map, depth + 1));
				return nl;
			}
			if (t.IsSerializable && !(v is Delegate) && !(v is IDictionary) && !(v is IEnumerable))
			{
				var n = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, IsStub(t), depth + 1);
				return n;
			}
			return v;
		}
	}
}
