// Engine stand-in: audio, particle and collider components. They are devices: members keep their values, nothing sounds or emits; colliders are boxes to Physics' rays and OverlapSphere and to Collider.Raycast.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		/// <summary>
		/// Always true here, while Unity reports whether the clip's audio data is loaded.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public int priority { get; set; } = 128;
		public void Play() { }
		public void Play(ulong delay) { }
		public void PlayDelayed(float delay) { }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { }
	}

	public class AudioListener : Behaviour { }

	public class ParticleSystem : Component
	{
		public float time { get; set; }
		public void Play() { }
		public void Pause() { }
		public void Stop() { }
		public void Simulate(float t) { Simulate(t, true, true); }
		/// <summary>
		/// Only shifts time and ignores withChildren, while Unity also simulates child systems.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Physics.Cast(this, ray, maxDistance, out hitInfo); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}
}
