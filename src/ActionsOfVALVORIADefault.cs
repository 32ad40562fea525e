/*
 * Applies the settings carried by the decorator's UriElement to a newly loaded prefab. setLLState
 * queues at most one loader state on BackGroundFrame, chosen from the element's fields. OnLoad
 * sends the element's OnLoad message to the parent transform. PostAction then applies, in a fixed
 * order, components, renderer color and material, camera values, tag, layer, active flag,
 * animation, audio and an outgoing message, sets UICamera multi-touch and optionally stores or
 * destroys the object. Each step reads the element through base.VALVORIA, so setVALVORIA must have
 * been called first.
 */
using System;
using UnityEngine;

public class ActionsOfVALVORIADefault : IActionsOfVALVORIA
{
	/// <summary>
	/// Parses a "TypeName, argument" string: the first comma-separated part names the type to
	/// create and the optional second part becomes its single string constructor argument. For
	/// example "A, 3" calls createInstance&lt;T&gt;("A", ["3"]), and "A" alone passes an empty
	/// argument array; any parts after the second are ignored.
	/// </summary>
	private T ActivateClasses<T>(string state_request_source) where T : class
	{
		string[] array = state_request_source.Split(new char[]
		{
			','
		});
		return MyRefretion.createInstance<T>(array[0].Trim(), (array.Length <= 1) ? new object[0] : new object[]
		{
			array[1].Trim()
		});
	}

	public override void setLLState()
	{
		UriElement element = base.VALVORIA.element;
		if (element.next_state != null)
		{
			// The branches are exclusive in this order, so when next_state is set, additive_state
			// and additive_sequence are not read even if present.
			BackGroundFrame.next_state = this.ActivateClasses<ILocationLoaderOnState>(element.next_state);
		}
		else if (element.additive_state != null)
		{
			BackGroundFrame.additive_state = this.ActivateClasses<ILocationLoaderOnState>(element.additive_state);
		}
		else if (element.additive_sequence != null)
		{
			// The sequence value is trimmed and parsed as an integer, so text that is not a number
			// throws a FormatException here.
			BackGroundFrame.additive_state = new LLState_VSequence(int.Parse(element.additive_sequence.Trim()));
		}
	}

	public override void OnLoad()
	{
		UriElement element = base.VALVORIA.element;
		if (element.OnLoad != null)
		{
			VALVORIASendMessageTelegram parameter = new VALVORIASendMessageTelegram();
			parameter.gameObject = base.VALVORIA.newpref;
			parameter.element = element;
			parameter.Parameter = element.SendMessage_Parameter;
			// With no options string, RequireReceiver is used, which makes Unity log an error when
			// no component handles the message.
			SendMessageOptions options = (element.SendMessage_Options != null) ? MyRefretion.parseEnum<SendMessageOptions>(element.SendMessage_Options) : SendMessageOptions.RequireReceiver;
			base.VALVORIA.parent_transform.SendMessage(element.OnLoad, parameter, options);
		}
	}

	public override void PreAction()
	{
	}

	public override void PostAction()
	{
		UriElement element = base.VALVORIA.element;
		GameObject newpref = base.VALVORIA.newpref;
		// Component is a comma-separated list of type names; each name is trimmed and added only
		// when the object does not already have it, so repeated names add one instance.
		if (element.Component != null)
		{
			string[] array = element.Component.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i].Trim();
				Component component = base.VALVORIA.GetComponent(text);
				if (component == null)
				{
					component = base.VALVORIA.AddComponent(text);
				}
			}
		}
		if (element.color != null)
		{
			Renderer componentInChildren = base.VALVORIA.GetComponentInChildren<Renderer>();
			if (componentInChildren != null)
			{
				// Only the first Renderer found among the children gets the color or the material.
				componentInChildren.material.color = ILoadJsonsUserConverter.ParseColor(element.color);
			}
		}
		if (element.material != null)
		{
			Renderer componentInChildren2 = base.VALVORIA.GetComponentInChildren<Renderer>();
			if (componentInChildren2 != null)
			{
				// If the resource is missing or is not a Material, the "as" cast yields null and
				// null is assigned.
				componentInChildren2.material = (Resources.Load(element.material) as Material);
			}
		}
		// Zero stands for "not set", so a depth or size of exactly 0 can never be applied from the
		// element.
		if (element.Depth != 0f)
		{
			Camera componentInChildren3 = base.VALVORIA.GetComponentInChildren<Camera>();
			if (componentInChildren3 != null)
			{
				componentInChildren3.depth = element.Depth;
			}
		}
		if (element.CameraSize != 0f)
		{
			Camera componentInChildren4 = base.VALVORIA.GetComponentInChildren<Camera>();
			// The same CameraSize value means orthographic size for an orthographic camera and
			// field of view in degrees for a perspective one.
			if (componentInChildren4 != null && componentInChildren4.orthographic)
			{
				componentInChildren4.orthographicSize = element.CameraSize;
			}
			else if (componentInChildren4 != null && !componentInChildren4.orthographic)
			{
				componentInChildren4.fieldOfView = element.CameraSize;
			}
		}
		if (element.Tag != null)
		{
			newpref.tag = element.Tag;
		}
		if (element.Layer != null)
		{
			NGUITools.SetLayer(newpref, LayerMask.NameToLayer(element.Layer));
		}
		if (element.SetActive != null)
		{
			// Only the exact lowercase string "true" activates; any other non-null value, such as
			// "True" or "1", deactivates the object.
			newpref.SetActive(element.SetActive == "true");
		}
		if (element.Animation != null)
		{
			// "false" stops all animations, "true" plays the default clip, and any other value is
			// played as a clip name.
			if (element.Animation == "false")
			{
				base.VALVORIA.GetComponentInChildren<Animation>().Stop();
			}
			else if (element.Animation == "true")
			{
				base.VALVORIA.GetComponentInChildren<Animation>().Play();
			}
			else
			{
				base.VALVORIA.GetComponentInChildren<Animation>().Play(element.Animation);
			}
		}
		if (element.Animator != null)
		{
			// The string "true" is replaced by null; any other value is passed to Animator.Play as
			// a state name.
			base.VALVORIA.GetComponentInChildren<Animator>().Play(element.Animator != "true" ? element.Animator : null);
		}
		if (element.AudioSource != null)
		{
			// A new AudioSource is added every time, even when the object already has one.
			AudioSource audioSource = base.VALVORIA.AddComponent<AudioSource>();
			if (element.assetbundle != null)
			{
				FactoryAssetFromAssetBundle<AudioClip> factoryAssetFromAssetBundle = new FactoryAssetFromAssetBundle<AudioClip>();
				audioSource.clip = factoryAssetFromAssetBundle.load(element.assetbundle, element.AudioSource);
			}
			else
			{
				// Without an asset bundle the clip path is built from the AudioSource value under
				// the prefab base directory.
				audioSource.clip = FactoryPrefab.Load<AudioClip>(base.VALVORIA.loadprefab.basedirectory + element.AudioSource);
			}
			if (element.AudioSource_channel != null)
			{
				// Channel presets overwrite volume, loop and priority; an explicit
				// AudioSource_loop below is applied afterwards and so wins over the preset loop.
				AudioSetting.Channel key = MyRefretion.parseEnum<AudioSetting.Channel>(element.AudioSource_channel);
				AudioSetting audioSetting = MyConfigure.Audios[key];
				audioSource.volume = audioSetting.volume;
				audioSource.loop = audioSetting.loop;
				audioSource.priority = audioSetting.priority;
			}
			if (element.AudioSource_loop != null)
			{
				audioSource.loop = bool.Parse(element.AudioSource_loop);
			}
		}
		if (element.SendMessage != null || element.BroadcastMessage != null)
		{
			// Target choice order: a nonzero parent count walks up from mTransform, else a named
			// object found with GameObject.Find, else the new prefab itself.
			GameObject gameObject = (element.SendMessage_Target_Parent != 0) ? LoadUri.getParent(element.SendMessage_Target_Parent, base.VALVORIA.mTransform).gameObject : ((element.SendMessage_Target != null) ? GameObject.Find(element.SendMessage_Target) : newpref);
			VALVORIASendMessageTelegram parameter = new VALVORIASendMessageTelegram();
			parameter.gameObject = newpref;
			parameter.element = element;
			parameter.Parameter = element.SendMessage_Parameter;
			SendMessageOptions options = (element.SendMessage_Options != null) ? MyRefretion.parseEnum<SendMessageOptions>(element.SendMessage_Options) : SendMessageOptions.RequireReceiver;
			// When both names are set, only the broadcast is sent; the target is activated first
			// because inactive objects do not receive SendMessage or BroadcastMessage.
			if (element.BroadcastMessage != null)
			{
				gameObject.SetActive(true);
				gameObject.BroadcastMessage(element.BroadcastMessage, parameter, options);
			}
			else if (element.SendMessage != null)
			{
				gameObject.SetActive(true);
				gameObject.SendMessage(element.SendMessage, parameter, options);
			}
		}
		// The true argument includes inactive children, so cameras deactivated above still get the
		// multi-touch setting.
		UICamera[] componentsInChildren = base.VALVORIA.GetComponentsInChildren<UICamera>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UICamera uicamera = componentsInChildren[i];
			uicamera.allowMultiTouch = LoaderSetting.instance.Ngui_allowMultiTouch;
		}
		if (element.SetElement)
		{
			base.VALVORIA.AddComponent<UriElementHolder>().element = element;
		}
		// Destruction comes last so that every earlier step, including any message sent, runs
		// against the live object.
		if (element.Destroy)
		{
			UnityEngine.Object.Destroy(newpref);
		}
	}
}
