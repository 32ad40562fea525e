// Engine stand-in: UnityEngine.Transform (hierarchy and plain position/rotation/scale maths through parents).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			v = Inverse(m_localRotation) * (v - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			for (var a = p; a != null; a = a.m_parent) if (a == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			var before = EngineScene.ActiveStates(m_gameObject);
			if (m_parent != null) m_parent.m_children.Remove(this); else EngineScene.Roots.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this); else if (!m_gameObject.m_isAsset) EngineScene.Roots.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineScene.ApplyActivation(before);
		}
		public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (var c in m_children.ToArray()) c.SetParent(null, true); }
		List<Transform> Siblings { get { return m_parent != null ? m_parent.m_children : EngineScene.Roots; } }
		public int GetSiblingIndex() { return Siblings.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			var s = Siblings;
			s.Remove(this);
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
		}

		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		/// <summary>
		/// This enumerates a copy taken when the loop starts, so children that are added, removed
		/// or moved during the loop don't change it, while Unity's enumerator reads the live
		/// children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
