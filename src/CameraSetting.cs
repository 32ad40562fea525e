/*
 * Describes one camera step: where the target, anchor and root anchor sit, what the camera looks
 * at, how it moves, and which trigger actions run on scene objects. Vectors are mostly stored as
 * strings and parsed on read, with serialized Vector3 fields as fallbacks. getTargetObject
 * resolves objects either by scene name or through a CameraStack's target table.
 * CameraTriggerAction applies one parsed command to an object taken from the controller's current
 * stack.
 */
using System;




using System.Collections.Generic;



using UnityEngine;



using LitJson;



[Serializable]

public class CameraSetting:ISetting

{
	[SerializeField]
	private Vector3 _target_pos;

	[SerializeField]
	private Vector3 _anchor_pos;

	[SerializeField]
	private Vector3 _rootanchor_pos;

	[SerializeField]
	private Vector3 _camera_rotate;


	public string camera_trigger;
	public string camera_target;
	public string target_index;
	public double camera_trigger_time;
	public string focus_index;
	public double camera_move_time;
	public string camera_move_easetype;

	public string rootanchor_localPosition;
	public string target_localPosition;
	public string anchor_localPosition;

	public string amount;
	public string zoom;
	public double position_rate;
	public bool lockRotation;
	public bool lockPosition;
	public string shake_target;
	public bool rootRotate;
	public bool rootRotateLink;
	public bool loopRotate;
	public string loopRotateSpeed;
	public string camera_rotate;

	/// <summary>
	/// A positive camera_move_time is used directly, and zero or a negative value falls back to the
	/// developer tap-move rotate time.
	/// </summary>
	public float rootRotatetime { get {
			return camera_move_time>0? (float)camera_move_time:DevelopPlayerSettings.instance.tapMoveSetting.rotateTime;
		}}
	/// <summary>
	/// A non-empty string always wins over the serialized field, so the setter has no visible
	/// effect until that string is empty; anchor_pos and rootanchor_pos behave the same way.
	/// </summary>
	public Vector3 target_pos{
		get{
			return string.IsNullOrEmpty(target_localPosition)? _target_pos:ILoadJsonsUserConverter.ParseVector3(target_localPosition);
		}
		set{
			_target_pos=value;
		}
	}

	public Vector3 anchor_pos{
		get{
			return string.IsNullOrEmpty(anchor_localPosition)?_anchor_pos:ILoadJsonsUserConverter.ParseVector3(anchor_localPosition);
		}
		set{
			_anchor_pos=value;
		}
	}

	public Vector3 rootanchor_pos{
		get{
			return string.IsNullOrEmpty(rootanchor_localPosition)?_rootanchor_pos:ILoadJsonsUserConverter.ParseVector3(rootanchor_localPosition);
		}
		set{
			_rootanchor_pos=value;
		}
	}

	/// <summary>
	/// The parsed value is cached in _camera_rotate and reused only while it is non-zero. A string
	/// that parses to zero is therefore parsed again on every read, and once a non-zero value is
	/// cached, later edits to camera_rotate are ignored.
	/// </summary>
	public Vector3 camera_rotate_vector{
		get{
			if(!string.IsNullOrEmpty(camera_rotate)&&_camera_rotate==Vector3.zero)
				_camera_rotate=ILoadJsonsUserConverter.ParseVector3(camera_rotate);
			return _camera_rotate;

		}
	}
	public Vector3 amount_vector{
		get{
			return ILoadJsonsUserConverter.ParseVector3(amount);
		}
	}
	public Vector3 zoom_vector{
		get{
			return ILoadJsonsUserConverter.ParseVector3(zoom);
		}
	}
	public Vector3 loopRotateSpeed_vector{
		get{
			return ILoadJsonsUserConverter.ParseVector3(loopRotateSpeed);
		}
	}



	public double timescale;

	public bool timescale_rollback;



	public float fieldofview;
	
	public bool fieldofview_rollback;



	public string rendersetting;

	public bool rendersetting_rollback;



	public bool camera_collision;



	public CameraTriggerAction[] trigger_actions=new CameraTriggerAction[]{};



	public bool isMarker;
	public string focus_find_node;
	public string target_find_node;

	/// <summary>
	/// With no camera_target, target_index and focus_index name members of tgt, and an empty index
	/// means tgt.none, which is still looked up. An unregistered key yields null, and a name that
	/// is not a member makes Enum.Parse throw.
	/// </summary>
	public CameraEntity_TargetHolder getTargetObject(CameraStack setting){

		if (string.IsNullOrEmpty (camera_target)) {

			CameraEntity_TargetHolder entity = new CameraEntity_TargetHolder ();

			CameraEntity_TargetTelegram.tgt tkey=string.IsNullOrEmpty (target_index) ? CameraEntity_TargetTelegram.tgt.none : (CameraEntity_TargetTelegram.tgt)System.Enum.Parse( typeof( CameraEntity_TargetTelegram.tgt ), target_index );

			CameraEntity_TargetTelegram.tgt fkey=string.IsNullOrEmpty (focus_index) ? CameraEntity_TargetTelegram.tgt.none : (CameraEntity_TargetTelegram.tgt)System.Enum.Parse( typeof( CameraEntity_TargetTelegram.tgt ), focus_index );

			entity.target = setting.targets.List.ContainsKey (tkey) ? setting.targets.List [tkey] : null;

			entity.focus = setting.targets.List.ContainsKey (fkey) ? setting.targets.List [fkey] : null;



			return entity;

		} else {

			CameraEntity_TargetHolder entity = new CameraEntity_TargetHolder ();

			// A named target is found with GameObject.Find, and focus is left unset in this case.
			entity.target = GameObject.Find( camera_target );



			return entity;

		}

	}

}



[Serializable]

public class CameraTriggerAction

{

	public string tgt;

	public string command;

	public string parameter;





	private CameraEntity_TargetTelegram.tgt GetTarget{

		get{

			return (CameraEntity_TargetTelegram.tgt)Enum.Parse( typeof( CameraEntity_TargetTelegram.tgt ), tgt );

		}

	}

	private Command GetCommand{
		
		get{
			
			return (Command)Enum.Parse( typeof( Command ), command );
			
		}
	}



	enum Command{

		Motion,

		Scale,

		Position,

		Rotate,

		SendMessage



	}



	/// <summary>
	/// If the target from the current stack is missing or destroyed, nothing runs. The character is
	/// read for every command but used only by Motion.
	/// </summary>
	public void StartAction(){



		GameObject target = CameraController.GetInstance ().current_stacksetting.getTargetFromEntry (GetTarget);



		if(!target)
			return;



		CharacterCore core=ObjectCharacterTemp.GetTemp<CharacterCore> (target);



		switch(GetCommand){

		case Command.Motion:


			MotionSetting s=core.motion_setting;

			// The parameter names a MotionSetting property, and that property's value, as a
			// string, is the animation to cross-fade to; a null value plays nothing.
			System.Reflection.PropertyInfo property=MyRefretion.GetProperty<MotionSetting> (s, parameter);

			object v= property.GetValue(s, null);

			if(v!=null)

				AnimationCaller.CrossFade (target, v.ToString ());

			break;

		case Command.Position:

			target.transform.position = MyRefretion.convertVector3 ( parameter );

			break;

		case Command.Scale:

			target.transform.localScale = MyRefretion.convertVector3 ( parameter);

			break;

		case Command.Rotate:

			// Turns the object to face the parsed point instead of setting angles.
			target.transform.LookAt (MyRefretion.convertVector3 (parameter));

			break;

		case Command.SendMessage:

			// With DontRequireReceiver, no error is raised if no component handles the message.
			target.SendMessage ( parameter, SendMessageOptions.DontRequireReceiver );

			break;

		}

	}



}
