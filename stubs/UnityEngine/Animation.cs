// Engine stand-in: legacy Animation and Mecanim Animator. No poses are computed: states keep the values set, clips have the length they were given.
using System.Collections;
using System.Collections.Generic;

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
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		public float length { get; set; }
		public void AddEvent(AnimationEvent e) { m_events.Add(e); }
	}

	public class AnimationState
	{
		internal bool m_playing;
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	// The states are the clips the component holds; a blank placeholder holds none.
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }
		public bool isPlaying { get { return m_states.Exists(s => s.m_playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.m_playing; }
		public int GetClipCount() { return m_states.Count; }
		public IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState st = this[name];
			if (st == null) return false;
			foreach (AnimationState s in m_states) s.m_playing = s == st;
			return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
		public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers) { if (queue == QueueMode.PlayNow) Play(name); return this[name]; }
		public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) { return PlayQueued(name, queue); }
		public void Stop() { foreach (AnimationState s in m_states) { s.m_playing = false; s.time = 0f; } }
	}

	public struct AnimatorStateInfo
	{
		internal int m_hash;
		public int nameHash { get { return m_hash; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == m_hash; }
	}

	// No controller runs here: parameters are taken and dropped, the current state is the one last played.
	public class Animator : Behaviour
	{
		int m_state;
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
		public void SetTrigger(string name) { }
		// A name without a layer prefix is taken as in "Base Layer".
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			if (stateName == null) return;
			m_state = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_hash = m_state }; }
	}
}
