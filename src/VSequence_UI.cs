/*
 * Sequence UI location with an empty message table.
 */
using UnityEngine;


public class VSequence_UI : LocationDefault<VSequence_UI> {
	public override void setMessageTable()
	{
	}
}
