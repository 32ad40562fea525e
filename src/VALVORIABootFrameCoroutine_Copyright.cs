using System;
using System.Collections;
using UnityEngine;

public class VALVORIABootFrameCoroutine_Copyright : VALVORIABootFrameCoroutine_Base 
{
	public VALVORIABootFrameCoroutine_Copyright()
	{
		
	}

	protected override IEnumerator play()
	{
		BackGroundFrame.getScreenFader(BackGroundFrame.ScreenFilter.ScreenBlack).toActionOfReset();
		
		yield return new WaitForSeconds(this.fadeOutTime);
		
		yield return new WaitForSeconds(this.dispTime);
		
		BackGroundFrame.getScreenFader(BackGroundFrame.ScreenFilter.ScreenBlack).toActionOfOut();
		
		yield return new WaitForSeconds(this.fadeOutTime);
		
		// The handoff is cleared once used, so a later step does not start it again.
		this.current.SetActive(false);
		VALVORIABootFrameCoroutine_Base.next.Action ();
		VALVORIABootFrameCoroutine_Base.next = null;
	}
}
