/*
 * Location holding an animator reference; setMessageTable does nothing.
 */
using UnityEngine;

public class Takeover : LocationDefault<Takeover>
{
	public ECC_Animator_Controll mAnimator = null;

	/* constructor */
	public Takeover()
	{
	}

	public override void setMessageTable()
	{
	}
}
