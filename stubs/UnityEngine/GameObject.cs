// Engine stand-in: UnityEngine.GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroy;
		internal bool m_isAsset;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset) EngineScene.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_isAsset || m_destroyed) return false;
				for (var t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			var before = EngineScene.ActiveStates(this);
			m_activeSelf = value;
			EngineScene.ApplyActivation(before);
		}
		/// <summary>
		/// Compares strings only, so an undefined tag just gives false; Unity logs an error for a
		/// tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed) return null;
			if (componentType == typeof(Transform)) return m_transform;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: " + componentType.Name + " can't be added (abstract or not a Component)");
				return null;
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (rt != null && GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
			if (c is MonoBehaviour mb && !m_isAsset)
			{
				EngineScene.Behaviours.Add(mb);
				if (activeInHierarchy) EngineScene.Wake(mb);
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			var t = EngineScene.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray(); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(m_transform, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(Transform t, Type type, bool inactive, List<Component> list)
		{
			if (!inactive && !t.m_gameObject.activeInHierarchy) return;
			foreach (var c in t.m_gameObject.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (var ch in t.m_children.ToArray()) Collect(ch, type, inactive, list);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }

		public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (var t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.m_gameObject.activeInHierarchy)
					foreach (var c in t.m_gameObject.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineMessages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (var t = m_transform; t != null; t = t.m_parent) any |= EngineMessages.Send(t.m_gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (var t in m_transform.GetComponentsInChildren<Transform>(false)) any |= EngineMessages.Send(t.m_gameObject, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split('/');
			foreach (var go in EngineScene.Objects.ToArray())
			{
				if (go.m_destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				var t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_parent; ok = t != null && t.name == parts[i]; }
				if (ok && (!rooted || t.m_parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array in this stub; Unity throws a UnityException
			// for it.
			return EngineScene.Objects.Where(g => !g.m_destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			// Only a MeshRenderer is added; Unity's CreatePrimitive also adds a MeshFilter with
			// the shape's mesh and a matching collider.
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}
}
