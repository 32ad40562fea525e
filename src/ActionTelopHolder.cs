/*
 * Puts the attached object on the Screen layer and registers it as a telop under the parameter's
 * first comma field.
 */
using UnityEngine;

class	ActionTelopHolder : MonoBehaviour
{
	private void Attach(VALVORIASendMessageTelegram args)
	{
		args.gameObject.layer	= LayerMask.NameToLayer("Screen");
		ActionTelopAnimator.Add(args.Parameter.Split(',')[0].Trim() , args.gameObject ,args);
	}

}
