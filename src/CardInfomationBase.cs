/*
 * Base for card info controllers; subclasses override UpdateParamView to redraw values.
 */
using UnityEngine;

public class CardInfomationBase : UIControllBase
{
	protected virtual void UpdateParamView ()
	{
	}
}
