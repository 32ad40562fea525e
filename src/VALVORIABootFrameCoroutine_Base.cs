/*
 * Base for boot-screen steps: a step is set up through chained setters, then Action shows its
 * target object and runs the subclass's play coroutine on this component. Timing fields start from
 * the boot-scene time table, and the static next is the one step that the running step hands over
 * to.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class VALVORIABootFrameCoroutine_Base : MonoBehaviour
{

	/// <summary>
	/// Holds only one pending step; a later setNext replaces an earlier one.
	/// </summary>
	public static VALVORIABootFrameCoroutine_Base next = null;

	public GameObject timer;
	public GameObject current;

	public float dispTime = Define._boot_scene_time_collection [0];
		
	public float fadeInTime = Define._boot_scene_time_collection [1];

	public float fadeOutTime = Define._boot_scene_time_collection [2];

	public float curDispTime = Define._boot_scene_time_collection [3];

	public float blinktime = Define._boot_scene_time_collection [4];

	protected abstract IEnumerator play ();

	public VALVORIABootFrameCoroutine_Base setNext ()
	{
		next = this;
		return this;
	}
		
	public VALVORIABootFrameCoroutine_Base setTimer (GameObject t)
	{
		timer = t;
		return this;
	}

	public VALVORIABootFrameCoroutine_Base setTarget (GameObject t)
	{
		current = t;
		return this;
	}

	public void Action ()
	{
		current.SetActive (true);
		StartCoroutine (play ());
	}

	
}
