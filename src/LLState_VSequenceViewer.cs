/*
 * Back from the sequence viewer returns to the boot frame.
 */
using UnityEngine;

public class LLState_VSequenceViewer : LLState_Base<VSequenceViewer>
{
	public LLState_VSequenceViewer() 
	{ 
	}
	public override void OnBackButton ()
	{
		BackGroundFrame.next_state = new LLState_BootFrame(true);
	}
}
