/*
 * After base processing, sets the new prefab's UIPanel alpha to 0 whenever the element names a
 * resource.
 */
using UnityEngine;

public class VALVORIAPlayerGuide : VALVORIADefault {
	public override void PostAction(){
		base.PostAction();
		//BasicGuehxB1192でBG切り替えがあるため、一瞬画面遷移時に表示がされておりまずいことになる為、アルファ0で初め、バトルBGMへの切り替え後に再度表示させている。
		if(!string.IsNullOrEmpty(element.resource))
		{
			var uip = newpref.GetComponent<UIPanel>();
			uip.alpha = 0f;
		}
							
	}
}
