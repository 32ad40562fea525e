/*
 * Holds the camera steps of one sequence and the table that maps target keys to scene objects.
 * getTargetFromEntry returns the object for a key, or null when the key is not registered.
 */
using System;




using System.Collections.Generic;

using UnityEngine;

using LitJson;





public class LoadJsons_CameraStack:ILoadJsonUserDefault<CameraStack>

{



}







[Serializable]

public class CameraStack:ISetting

{

	public CameraSetting[] data;

	public CameraEntity_TargetTelegram targets;



	public GameObject getTargetFromEntry(CameraEntity_TargetTelegram.tgt tgt)

	{
		Debug.Log ("CameraStack.getTargetFromEntry: {0}",tgt);


		if(targets.List.ContainsKey(tgt)){

			return targets.List[tgt];

		}



		return null;
	}



}
