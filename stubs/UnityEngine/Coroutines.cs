// Engine stand-in: coroutines and the yield instructions (WaitForSeconds, WaitForEndOfFrame, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// A new operation counts as finished unless isDone is set to false, so a yield on it
		/// resumes on the next frame, while Unity's operations finish asynchronously.
		/// </summary>
		public bool isDone { get; internal set; } = true;
		/// <summary>
		/// Only 0 or 1 here, while Unity reports fractional progress during loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_method;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal object m_wait;
		internal int m_frame;
		internal float m_until;
	}

	internal enum EnginePhase { Fixed, Update, EndOfFrame }

	internal static class EngineCoroutines
	{
		static List<Coroutine> s_all = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "") + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
			c.m_stack.Push(routine);
			s_all.Add(c);
			Step(c);
			return c;
		}

		public static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in s_all.ToArray())
				if (c.m_owner == (object)owner && match(c)) Finish(c);
		}
		public static void StopOwner(MonoBehaviour owner) { Stop(owner, c => true); }
		public static void Clear() { s_all.Clear(); }

		static void Finish(Coroutine c) { c.m_done = true; s_all.Remove(c); }

		static void Step(Coroutine c)
		{
			while (!c.m_done)
			{
				var top = c.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.m_owner); Finish(c); return; }
				if (c.m_done) return;
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0) { Finish(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator e2) { c.m_stack.Push(e2); continue; }
				c.m_wait = y;
				c.m_frame = Time.frameCount + 1;
				if (y is WaitForSeconds w) c.m_until = Time.time + w.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, EnginePhase phase)
		{
			var y = c.m_wait;
			if (y is WaitForEndOfFrame) return phase == EnginePhase.EndOfFrame;
			if (y is WaitForFixedUpdate) return phase == EnginePhase.Fixed;
			if (phase != EnginePhase.Update) return false;
			if (y is Coroutine other) return other.m_done;
			if (Time.frameCount < c.m_frame) return false;
			if (y is WaitForSeconds) return Time.time >= c.m_until;
			if (y is AsyncOperation op) return op.isDone;
			if (y is WWW www) return www.isDone;
			return true;
		}

		public static void Run(EnginePhase phase)
		{
			foreach (var c in s_all.ToArray())
			{
				if (c.m_done) continue;
				if (!c.m_owner) { Finish(c); continue; }
				if (Ready(c, phase)) Step(c);
			}
		}
	}
}
