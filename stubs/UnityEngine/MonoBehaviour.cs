// Engine stand-in: UnityEngine.MonoBehaviour (life cycle flags, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;

		public bool useGUILayout { get; set; } = true;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineCoroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineMessages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
			return e == null ? null : EngineCoroutines.Start(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineCoroutines.Stop(this, c => c.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { EngineCoroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineCoroutines.Stop(this, c => c.m_method == methodName); }
		public void StopAllCoroutines() { EngineCoroutines.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { EngineScene.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineScene.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineScene.Invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { EngineScene.Invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking() { return EngineScene.Invokes.Exists(i => i.target == this); }
		public bool IsInvoking(string methodName) { return EngineScene.Invokes.Exists(i => i.target == this && i.method == methodName); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here; Unity's CreateInstance also calls the new instance's
		/// Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
