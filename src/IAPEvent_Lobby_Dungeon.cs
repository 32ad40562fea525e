/*
 * On Awake, makes sure this GameObject carries an APEvent_Lobby_Dungeon, adding one if absent.
 */
using UnityEngine;

public class IAPEvent_Lobby_Dungeon :AttachPrefabEvent_Base {

	[SerializeField]
	public ISetting currentdata;

	private void Awake(){
		if(gameObject.GetComponent<APEvent_Lobby_Dungeon>()==null){
			gameObject.AddComponent<APEvent_Lobby_Dungeon>();
		}
	}
}
