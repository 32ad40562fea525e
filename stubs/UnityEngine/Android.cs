// Engine stand-in: the Java bridge for Android plug-ins. Not on Android: calls do nothing and return defaults.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject() { }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
