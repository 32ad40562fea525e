// Engine stand-in: UnityEngine.Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject?.transform; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		/// <summary>
		/// Compares strings only, with no check that the tag is defined, while Unity reports an
		/// error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_gameObject.tag == tag; }
		public Animation animation { get { return m_gameObject.animation; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public AudioSource audio { get { return m_gameObject.audio; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return m_gameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return m_gameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return m_gameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_gameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_gameObject.GetComponentsInChildren(includeInactive, result); }
		public void GetComponentsInChildren<T>(List<T> result) { m_gameObject.GetComponentsInChildren(result); }
		public Component GetComponentInParent(Type t) { return m_gameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive = false) { return m_gameObject.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { m_gameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { m_gameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && !m_destroyed && mb.m_awoken && m_gameObject.activeInHierarchy)
					EngineScene.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}
}
