namespace ECC_ControllBase
{
	/// <summary>
	/// The tween controller (NGUIUtil_TweenController) under the name the dialog controllers use.
	/// </summary>
	public class NGUIUtil_TweenController : global::NGUIUtil_TweenController
	{
	}
}
