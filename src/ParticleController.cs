/*
 * Plays a configured particle effect from an owner toward a target. View builds a ghost copy of
 * the owner that carries this component, a ghost of the target and an anchor object, then
 * schedules playback and optional audio with timers on the anchor. Play spawns execute_count
 * instances, and each PlayChild moves its instance and advances the particle simulation by hand
 * until the move time runs out. Every tuning value is read live from the settings row named by
 * ActionTypeName through ParticleControllerGetter. A static priority set by EffectOn decides,
 * through EffectFilterSettings, which spawned instances are discarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
	protected GameObject ownerObject, ownerGhostObject, targetGhostObject, fxObject, particleObject;

	protected Vector3 get_offset_anchor { get { return ParticleControllerGetter.offset_anchor(ActionTypeName); } }
	protected Vector3 get_wait_time { get { return ParticleControllerGetter.wait_time(ActionTypeName); } }
	protected Vector3 get_move_time { get { return ParticleControllerGetter.move_time(ActionTypeName); } }
	protected Vector3 get_from_position { get { return ParticleControllerGetter.from_position(ActionTypeName); } }
	protected Vector3 get_to_position { get { return ParticleControllerGetter.to_position(ActionTypeName); } }
	protected UITweener.Method get_tween_type { get { return ParticleControllerGetter.tween_type(ActionTypeName); } }
	protected float get_interval_frame { get { return ParticleControllerGetter.interval_frame(ActionTypeName); } }
	protected int get_execute_count { get { return ParticleControllerGetter.execute_count(ActionTypeName); } }
	protected Vector3 get_rand_from_position
	{
		get
		{
			var tmp = ParticleControllerGetter.rand_from_position(ActionTypeName);
			// Each axis becomes a uniform value in [-v, v]: a configured (0.5, 0, 1) yields x in
			// [-0.5, 0.5], y = 0 and z in [-1, 1], with a fresh draw on every read.
			tmp.x = UnityEngine.Random.Range(-1 * tmp.x, tmp.x);
			tmp.y = UnityEngine.Random.Range(-1 * tmp.y, tmp.y);
			tmp.z = UnityEngine.Random.Range(-1 * tmp.z, tmp.z);
			return tmp;
		}
	}
	protected Vector3 get_rand_to_position
	{
		get
		{
			var tmp = ParticleControllerGetter.rand_to_position(ActionTypeName);
			tmp.x = UnityEngine.Random.Range(-1 * tmp.x, tmp.x);
			tmp.y = UnityEngine.Random.Range(-1 * tmp.y, tmp.y);
			tmp.z = UnityEngine.Random.Range(-1 * tmp.z, tmp.z);
			return tmp;
		}
	}
	protected Vector3 get_offset_angles { get { return ParticleControllerGetter.offset_angles(ActionTypeName); } }
	/// <summary>
	/// Bundle loads use the stored name as is. Otherwise the common resource_directory is prefixed,
	/// so directory D and name N give the path D + N.
	/// </summary>
	protected string ResourcePath
	{
		get
		{
			if (BundleName != null)
			{
				return _resourcepath;
			}
			else
			{
				return ParticleControllerGetter.resource_directory + _resourcepath;
			}
		}
		set
		{
			_resourcepath = value;
		}
	}
	public bool isRealtime { get { return ParticleControllerGetter.isRealtime(ActionTypeName); } }
	public bool isParabola { get { return ParticleControllerGetter.isParabola(ActionTypeName); } }
	public Vector3 get_to_offset_anchor { get { return ParticleControllerGetter.to_offset_anchor(ActionTypeName); } }
	public bool isTrace { get { return ParticleControllerGetter.isTrace(ActionTypeName); } }
	public iTween.EaseType get_ease_type { get { return ParticleControllerGetter.ease_type(ActionTypeName); } }

	/// <summary>
	/// Shared by every controller through onEffect, which stays OnAll, the first value, until
	/// EffectOn is called.
	/// </summary>
	public enum Priority
	{
		OnAll,
		Balance,
		Off,
	}

	public static void EffectOn(ParticleController.Priority priority)
	{
		onEffect = priority;
	}

	protected bool isPlayable { get; private set; }
	public List<GameObject> effects = new List<GameObject>();

	private static ParticleController.Priority onEffect;

	protected GameObject fxBox { get { return ownerGhostObject; } }

	public string BundleName, ActionTypeName;
	private string _resourcepath;

	/// <summary>
	/// Both shorter overloads load from LoaderSetting.effect_asset, and the first uses the owner as
	/// its own target.
	/// </summary>
	static public ParticleController View(GameObject owner, string name, string typename)
	{
		return View(owner, owner, LoaderSetting.effect_asset,name, typename);
	}
	static public ParticleController View(GameObject owner, GameObject target, string name, string typename)
	{
		return View(owner,target, LoaderSetting.effect_asset, name, typename);
	}

	static public ParticleController View(GameObject owner, GameObject target, string bundle, string name, string typename)
	{
		var fx = initialize(typename, bundle, name, owner, target);
		var anchor = fx.fxObject;
		// The timers are components on the anchor, so destroying the anchor in OnDestroy also
		// removes them. After Execute, a follow-up timer keyed on isPlayable waits wait_time.y and
		// then tears everything down.
		Action exec = () => {
			if (fx != null && fx.gameObject != null)
			{
				fx.Execute();
				anchor.AddComponent<Timer>().WaitForCallback(() =>
				{
					bool isOn = true;
					return fx.isPlayable == isOn;
				}, 0.01f, () =>
				{
					anchor.AddComponent<Timer>().WaitForCallback(fx.get_wait_time.y, () =>
					{
						fx.OnDestroy();
					});
				});
			}
		};

		// wait_time.x delays the start of playback, and wait_time.y is the linger time after
		// playback.
		if (fx.get_wait_time.x > 0)
		{
			anchor.AddComponent<Timer>().WaitForCallback(fx.get_wait_time.x, exec);
		}
		else
		{
			exec();
		}

		var setting = Particlesetting.table(typename);
		if (setting == null)
		{
			Debug.LogWarning("missing Particle setting @ {0}", typename);
			return null;
		}
		// Audio is timed on its own from audio_wait_time and does not depend on the playback
		// delay.
		if (setting.audio_name != null)
		{
			anchor.AddComponent<Timer>().WaitForCallback(setting.audio_wait_time, () => {
				AudioRequest(setting);
			});
		}
		return fx;
	}

	private static void AudioRequest(Particlesetting setting)
	{
		if (SystemBase<AudioManager2>.Instance == null)
		{
			return;
		}
		// Anything other than "BGM" or "VOICE", null included, is played as a sound effect.
		switch (setting.audio_type)
		{
			case "BGM":
				SystemBase<AudioManager2>.Instance.ReqBGM(setting.audio_name, false, null, setting.audio_assetbundle);
				break;
			case "VOICE":
				SystemBase<AudioManager2>.Instance.ReqVoice(setting.audio_name, setting.audio_assetbundle);
				break;
			default:
				SystemBase<AudioManager2>.Instance.ReqSE(setting.audio_name, setting.audio_assetbundle);
				break;
		}
	}

	private void Execute()
	{
		StartCoroutine(Play());
	}

	/// <summary>
	/// Spawns execute_count children spaced by interval_frame seconds, then waits one full move
	/// span. For example, a count of 3, an interval of 0.1 and move_time (0.5, 0.2) keep isPlayable
	/// true for about 0.3 + 0.7 = 1.0 s.
	/// </summary>
	private IEnumerator Play()
	{
		isPlayable = true;
		for (int i = 0; i < get_execute_count; ++i)
		{
			StartCoroutine(PlayChild());
			yield return new WaitForSeconds(get_interval_frame);
		}
		yield return new WaitForSeconds(get_move_time.x + get_move_time.y);
		isPlayable = false;
	}
	private IEnumerator PlayChild()
	{
		ParticleSystem particle;
		GameObject fx = createFx(out particle);
		particleObject = fx;

		// Discarded before it is registered or moved, so a filtered instance never appears.
		if (EffectFilterSettings.isFilter(onEffect, fx))
		{
			GameObject.Destroy(fx);
			yield break;
		}

		effects.Add(fx);
		fx.name = string.Format("[{0}].from({1}, {2}, {3})", fx.name, fx.transform.localPosition.x, fx.transform.localPosition.y, fx.transform.localPosition.z);
		// The target offset is the configured to_position plus a random spread plus the target
		// ghost's local position minus the owner ghost's local position.
		Vector3 to_position = get_to_position + get_rand_to_position + (targetGhostObject.transform.localPosition - ownerGhostObject.transform.localPosition);

		var anchorname = ".to.@" + ActionTypeName + ".to(" + to_position.x + ", " + to_position.y + ", " + to_position.z + ")";
		var toObject = FactoryPrefab.Initialize(new GameObject(anchorname), fxObject);
		toObject.transform.localPosition = to_position;
		toObject.transform.localRotation = targetGhostObject.transform.localRotation;
		// Resets the stopped system to time zero, because the loop below advances it manually with
		// Simulate.
		if (particle)
		{
			particle.Stop();
			particle.time = 0;
			particle.Simulate(0);
		}
		yield return true;
		// The parabolic path has five points: the start, three points at 25%, 50% and 75% of the
		// owner-to-target distance, each raised by one unit, and the end point at the target plus
		// the random spread and to_offset_anchor.
		if (isParabola)
		{
			float distance = Vector3.Magnitude(targetGhostObject.transform.localPosition - ownerGhostObject.transform.localPosition);
			Vector3 temp = targetGhostObject.transform.localPosition - ownerGhostObject.transform.localPosition;
			Vector3 direction = temp.normalized;
			to_position = targetGhostObject.transform.localPosition + get_rand_to_position + get_to_offset_anchor;
			Vector3[] test ={fx.transform.position,
			                 fx.transform.position + (direction * distance * 0.25f) + Vector3.up,
			                 fx.transform.position + (direction * distance * 0.5f) + Vector3.up,
			                 fx.transform.position + (direction * distance * 0.75f) + Vector3.up,
			                 to_position};
			iTween.MoveTo(fx, iTween.Hash("path", test, "movetopath", false, "time", get_move_time.x, "easetype", get_ease_type));
		}
		else
		if (get_move_time.x > 0)
		{
			var tween = TweenPosition.Begin(fx, get_move_time.x, to_position);
			tween.method = get_tween_type;
		}
		float currenttime = 0;
		// Simulates the particle by hand every frame. Realtime styles ignore Time.timeScale, and
		// the others scale by it, so pausing with a time scale of 0 freezes them. The instance is
		// destroyed once the accumulated time exceeds move_time.x + move_time.y.
		while (true)
		{
			if (isRealtime)
			{
				if (particle)
				{
					particle.Simulate(Time.unscaledDeltaTime, true, false);
				}
				currenttime += Time.unscaledDeltaTime;
			}
			else
			{
				if (particle)
				{
					particle.Simulate(Time.unscaledDeltaTime * Time.timeScale, true, false);
				}
				currenttime += (Time.unscaledDeltaTime * Time.timeScale);
			}
			if (currenttime > get_move_time.x + get_move_time.y)
			{
				break;
			}
			yield return true;
		}

		UnityEngine.GameObject.Destroy(fx);
		yield break;
	}

	private void changeLayer(GameObject target, int number)
	{
		foreach (Transform child in target.GetComponentsInChildren(typeof(Transform)))
		{
			child.gameObject.layer = number;
		}
	}
	/// <summary>
	/// Places the anchor relative to the owner ghost, offset by offset_anchor. It needs
	/// ActionTypeName to be set first.
	/// </summary>
	GameObject createAnchor()
	{
		var anchorname = "[fx.@" + ActionTypeName + ".to(" + get_offset_anchor.x + ", " + get_offset_anchor.y + ", " + get_offset_anchor.z + ")]";
		fxObject = FactoryPrefab.Initialize(new GameObject(anchorname), ownerGhostObject);
		fxObject.transform.localPosition += get_offset_anchor;
		return fxObject;
	}



	private GameObject createFx(out ParticleSystem particle)
	{
		GameObject fx;
		if (BundleName != null)
		{
			var bundle = new FactoryPrefabFromAssetBundle();
			fx = FactoryPrefab.Create(bundle.load<GameObject>(BundleName, ResourcePath), fxBox);
		}
		else
		{
			fx = FactoryPrefab.Create(ResourcePath, fxBox);
		}
		// Trace styles parent the instance to the real owner so that it follows the owner. Other
		// styles stay under the fixed anchor.
		if (isTrace)
		{
			fx.transform.parent = ownerObject.transform;
		}
		else
		{
			fx.transform.parent = fxObject.transform;
		}
		fx.transform.localPosition = (get_from_position + get_rand_from_position);
		fx.transform.localEulerAngles += get_offset_angles;
		// Copies the ghost's layer onto every child so that the effect renders on the owner's
		// layer.
		changeLayer(fx, ownerGhostObject.layer);
		particle = fx.GetComponentInChildren<ParticleSystem>();
		// Stopped here so that only the manual Simulate calls in PlayChild drive it.
		if (particle)
		{
			particle.Stop();
		}
		return fx;
	}
	/// <summary>
	/// Destroying ownerGhostObject also destroys this component, because getInstance adds it to
	/// that ghost.
	/// </summary>
	protected void OnDestroy()
	{
		GameObject.Destroy(fxObject);
		GameObject.Destroy(ownerGhostObject);
		GameObject.Destroy(targetGhostObject);
	}

	public void ForcingEnd()
	{
		// particleObject holds only the most recently spawned instance.
		if (particleObject != null)
		{
			GameObject.Destroy(particleObject);
		}
		OnDestroy();
	}

	protected static ParticleController initialize(string type, string asset_bunble_name,string name, GameObject owner, GameObject target)
	{
		var result = getInstance(owner);
		// setAction must come before createAnchor, because the anchor's offset is read from the
		// style.
		result.setAction(type).
			setResourcePath(name).
			setBundleName(asset_bunble_name).
			setTarget(target).
			createAnchor();
		return result;
	}

	protected ParticleController setBundleName(string name)
	{
		BundleName = name;
		return this;
	}

	protected ParticleController setAction(string type)
	{
		ActionTypeName = type;
		return this;
	}

	protected ParticleController setResourcePath(string name)
	{
		ResourcePath = name;
		return this;
	}

	private static ParticleController getInstance(GameObject owner)
	{
		// The ghost is created through FactoryPrefab with the owner's parent and the name
		// "[ghost@owner@<owner name>]". The controller lives on it, so its coroutines end with it.
		var createobj = FactoryPrefab.Initialize(new GameObject(), owner, owner.transform.parent, "[ghost@owner@" + owner.name + "]");
		createobj.tag = null;
		var myparticle = createobj.AddComponent<ParticleController>();
		myparticle.ownerGhostObject = myparticle.gameObject;
		myparticle.ownerObject = owner;
		return myparticle;
	}

	protected ParticleController setTarget(GameObject target)
	{
		targetGhostObject = FactoryPrefab.Initialize(new GameObject(), target, target.transform.parent, "[ghost@target@" + target.name + "]");
		targetGhostObject.tag = null;
		return this;
	}
}
