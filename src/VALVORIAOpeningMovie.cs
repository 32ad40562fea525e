/*
 * Holds back an opening-movie element until the prologue has ended. preAction copies SendMessage,
 * decorat and UIButtonMessage into sendelement and clears them on the element. The coroutine
 * running on Opening then waits, loads the tutorial asset prefab, and processes it with a fresh
 * VALVORIADefault that uses those saved fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VALVORIAOpeningMovie : VALVORIADefault {
	public override void preAction(){
		this.sendelement = new UriElement(){
			SendMessage = this.element.SendMessage,
			decorat = this.element.decorat,
			UIButtonMessage = this.element.UIButtonMessage
		};
		// The fields are copied before they are cleared; the coroutine reads sendelement only
		// after its first yield.
		LocationEntityBase<Opening>.getInstance().StartCoroutine(showCharacterCoroutine());
		this.element.SendMessage = null;
		this.element.decorat = null;
		this.element.UIButtonMessage = null;
	}

	public override void PostAction(){
		base.PostAction();
	}

	UriElement sendelement;

	IEnumerator showCharacterCoroutine(){
		PrefabData c = null;
		// With no Opening instance this wait ends at once, and the check after the prefab poll
		// logs the error.
		while(LocationEntityBase<Opening>.getInstance() && ! LocationEntityBase<Opening>.getInstance().isPrologueEnd){
			yield return true;
		}
		while(	c == null ){
			c =  PrefabCollection.getInstance().GetPrefab(OwnerProfileManager.LoadprefabCacheKey.VALVORIAOpeningMovie_loadTutorialAsset.ToString());
			yield return true;
		}

		if(LocationEntityBase<Opening>.getInstance() == null
			|| c.prefab == null
		) {
			Debug.LogError("VALVORIAOpening Error ...Opening.getInstance(): {0}, c.prefab: {1}", LocationEntityBase<Opening>.getInstance(), c.prefab);
			yield break;
		}
		GameObject target = FactoryPrefab.Create(c.prefab, LocationEntityBase<Opening>.getInstance().gameObject);
		new VALVORIADefault()
			.Ready(LocationEntityBase<Opening>.getInstance().transform, sendelement)
			.Execute(target);

	}	
}
