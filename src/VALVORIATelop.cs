/*
 * Registers the new prefab with ActionTelopDefault under its name before base post-processing.
 */
using UnityEngine;

public class VALVORIATelop : VALVORIADefault {
	public override void preAction(){base.preAction();}
	public override void PostAction(){
		ActionTelopDefault.Add(newpref.name, newpref);
		base.PostAction();
	}
}
