// Engine stand-in: the inspector/editor attributes of UnityEngine (markers only; RequireComponent is honoured by AddComponent).
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	public sealed class Profiler
	{
		/// <summary>
		/// GC.GetTotalMemory counts only the managed heap, capped to the uint range, where Unity
		/// reports the engine's own heap.
		/// </summary>
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
	}
}
