// Engine stand-in: UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_nextId;
		internal bool m_destroyed, m_destroying;
		internal int m_id = ++s_nextId;
		internal static int NewId() { return ++s_nextId; }
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_id; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object obj ? this == obj : o == null && IsNull(this); }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return EngineCloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineCloner.Clone(original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineScene.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { EngineScene.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub; Unity refuses to destroy an asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineScene.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (var go in EngineScene.Objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.m_components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}
}
