/*
 * Runs the title fade-in: resets the black screen fader, waits the fade time, then sets isPlayed;
 * destroying the component stops its coroutines.
 */
using System.Collections;
using UnityEngine;

public class VALVORIABootFrameCoroutine_Title : VALVORIABootFrameCoroutine_Base
{
	public bool isPlayed;
	
	public VALVORIABootFrameCoroutine_Title()
	{
		isPlayed = false;
	}
		
	protected override IEnumerator play()
	{
		BackGroundFrame.getScreenFader(BackGroundFrame.ScreenFilter.ScreenBlack).toActionOfReset();
					
		yield return new WaitForSeconds(this.fadeOutTime);

		this.isPlayed = true;
	}
	
	void OnDestroy()
	{
		this.StopCroutine();
	}

	public void StopCroutine()
	{
		this.StopAllCoroutines();
	}
}
