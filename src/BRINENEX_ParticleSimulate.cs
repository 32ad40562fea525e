/*
 * Draws an on-screen panel of Simulate, Play, Pause and Stop buttons (also on the context menu)
 * that drive the ParticleSystem on this GameObject, and shows its current time or "-" when none
 * was found.
 */
using System;
using UnityEngine;

public class BRINENEX_ParticleSimulate : MonoBehaviour
{
	

	private ParticleSystem particle;

	void Start ()
	{
		particle = gameObject.GetComponent<ParticleSystem> ();
	}
	
	void Update ()
	{
	
	}

	void OnGUI ()
	{
		float pos = 100f;

		Rect rectBox = new Rect (20, Screen.height - 120f, Screen.width - 40f, 60f);

		Rect rectTemp = new Rect (20f, Screen.height - 100f, 80f, 20f);
		// Each call shifts the captured rectTemp right by pos before returning it, so the four
		// buttons land at x = 120, 220, 320 and 420.
		Func<Rect> rectX = () => {
			rectTemp.x += pos;
			return rectTemp;
		};

		GUI.Box (rectBox,string.Format("Particle Controller {0}f",  particle != null ? particle.time.ToString(): "-"));

		if (GUI.Button (new Rect (rectX ()), "Simulate")) {
			Simulate ();
		}

		if (GUI.Button (new Rect (rectX ()), "Play")) {
			Play ();
		}

		if (GUI.Button (new Rect (rectX ()), "Pause")) {
			Pause ();
		}

		if(GUI.Button (new Rect (rectX ()), "Stop")) {
			Stop();
		}
	}
	[ContextMenu("Simulate")]
	void Simulate()
	{
		// Advances one frame of unscaled time, with children and without restarting, so it steps
		// even while paused.
		particle.Simulate(Time.unscaledDeltaTime, true, false);
	}
	[ContextMenu("Play")]
	void Play(){
		particle.Play ();
	}
	[ContextMenu("Pause")]
	void Pause(){
		particle.Pause ();
	}
	[ContextMenu("Stop")]
	void Stop(){
		particle.Stop ();
		particle.time = 0f;
		// Simulating zero seconds with restart set rewinds the system to its initial state.
		particle.Simulate(0f, true, true);
	}
}
