/*
 * An empty UIControllBase controller whose four lifecycle overrides do nothing.
 */
using UnityEngine;

public class FriendTop : UIControllBase
{
	protected override void awakeControll()
	{

	}
		
	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
	}

	protected override void destroyControll()
	{
	}
}
