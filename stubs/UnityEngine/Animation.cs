// Engine stand-in: legacy Animation and Mecanim Animator. No poses are computed: a playing clip's
// time runs by the frame's time and the state's speed, a clip that doesn't loop stops at its length,
// and the events added to a clip are sent to the object's scripts as its time passes theirs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; } = "";
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
		public string stringParameter { get; set; }
	}

	// A clip is an asset shared by every copy of the model that holds it, and so are its events.
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent e) { m_events.Add(e); }
	}

	[Serializable]
	public class AnimationState
	{
		internal bool m_playing;
		// The time from which the next step calls events (inclusive), so an event at the start is called.
		internal float m_eventFrom = -1f;
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
	}

	// The states are the clips the component holds; a blank placeholder holds those its bundle lists.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		readonly List<string> m_queue = new List<string>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }
		public bool isPlaying { get { return m_states.Exists(s => s.m_playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.m_playing; }
		public int GetClipCount() { return m_states.Count; }
		public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }
		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool Play() { return clip != null && Play(clip.name); }
		// Other clips stop; a clip already playing goes on from where it is.
		public bool Play(string name)
		{
			AnimationState st = this[name];
			if (st == null) return false;
			foreach (AnimationState s in m_states) if (s != st) Halt(s);
			if (!st.m_playing) { st.m_playing = true; st.m_eventFrom = st.time; }
			return true;
		}
		// No poses here to blend: the fade is over at once.
		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
		// PlayNow starts the clip over at once; CompleteOthers waits until the others have stopped.
		public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers)
		{
			AnimationState st = this[name];
			if (st == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) { st.time = 0f; st.m_playing = false; Play(name); }
			else m_queue.Add(name);
			return st;
		}
		public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) { return PlayQueued(name, queue); }
		public void Stop() { m_queue.Clear(); foreach (AnimationState s in m_states) Halt(s); }

		static void Halt(AnimationState s) { s.m_playing = false; s.time = 0f; }

		// What the engine does as the object becomes active: the default clip plays where the component says so.
		internal void OnActivated()
		{
			if (playAutomatically && clip != null && enabled) Play();
		}

		// The engine's animation step for every active component, after the scripts' Update.
		internal static void AdvanceAll(float dt)
		{
			foreach (var go in EngineScene.Objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.m_components.ToArray())
					if (c is Animation a && a.enabled && !a.m_destroyed) a.Advance(dt);
			}
		}

		void Advance(float dt)
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.m_playing || m_destroyed) continue;
				float from = s.m_eventFrom >= 0f ? s.m_eventFrom : s.time;
				bool inclusive = s.m_eventFrom >= 0f;
				s.m_eventFrom = -1f;
				float to = s.time + dt * s.speed, len = s.length;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
				// A looping clip's time runs on past its length, as the engine's does; its events go by the time within a turn.
				float whole = to, turns = loops && len > 0f ? (float)Math.Floor(from / len) * len : 0f;
				from -= turns; to -= turns;
				if (loops && len > 0f && to >= len)
				{
					SendEvents(s, from, len, inclusive);
					to %= len;
					from = 0f;
					inclusive = true;
				}
				bool ended = !loops && mode != WrapMode.ClampForever && (s.speed >= 0f ? to >= len : to <= 0f);
				if (ended) to = s.speed >= 0f ? len : 0f;
				SendEvents(s, from, to, inclusive);
				if (!s.m_playing) continue;
				s.time = loops ? whole : to;
				if (ended) Halt(s);
			}
			if (m_queue.Count > 0 && !isPlaying)
			{
				string next = m_queue[0];
				m_queue.RemoveAt(0);
				Play(next);
			}
		}

		// The events whose time lies between from and to, in time order, as the engine's SendMessage.
		void SendEvents(AnimationState s, float from, float to, bool inclusive)
		{
			if (s.clip == null) return;
			float lo = Math.Min(from, to), hi = Math.Max(from, to);
			foreach (var e in s.clip.m_events.Where(e => (e.time > lo || inclusive && e.time == lo) && e.time <= hi).OrderBy(e => e.time).ToArray())
			{
				if (m_destroyed || !gameObject.activeInHierarchy) return;
				bool any = false;
				foreach (var c in gameObject.m_components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
					var m = EngineMessages.Find(mb.GetType(), e.functionName, 1);
					if (m == null) continue;
					any = true;
					var ps = m.GetParameters();
					Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
					object arg = pt == null ? null : pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(string) ? (object)e.stringParameter : e;
					EngineMessages.Invoke(mb, m, arg);
				}
				if (!any) Debug.LogError(string.Format("'{0}' AnimationEvent '{1}' has no receiver! Are you missing a component?", gameObject.name, e.functionName));
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		public int nameHash { get { return m_hash; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
	}

	// No clips run here: parameters are taken and dropped, the current state is the one last played or
	// reached by a trigger through the placeholder controller's transitions (its bundle's listing).
	public class Animator : Behaviour
	{
		int m_state;
		Dictionary<string, string> m_transitions;
		public int layerCount { get { return 0; } }

		// FNV-1a: a stable name-to-id mapping standing in for the engine's hash.
		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name) { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		public void SetBool(string name, bool value) { }
		public void SetInteger(string name, int value) { }
		public void SetInteger(int id, int value) { }
		public void SetFloat(int id, float value) { }
		public void SetTrigger(string name)
		{
			string to;
			if (m_transitions != null && m_transitions.TryGetValue(m_state + ">" + name, out to)) Play(to);
		}
		// A transition "from>trigger>to"; the first one's state is the default state.
		internal void AddTransition(string from, string trigger, string to)
		{
			if (m_transitions == null) { m_transitions = new Dictionary<string, string>(); Play(from); }
			m_transitions[StringToHash("Base Layer." + from) + ">" + trigger] = to;
		}
		// A name without a layer prefix is taken as in "Base Layer".
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			if (stateName == null) return;
			m_state = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_hash = m_state }; }
	}
}
