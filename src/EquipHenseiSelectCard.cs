/*
 * Select mark card with no behavior beyond its base class.
 */
using UnityEngine;


public class EquipHenseiSelectCard : SelectEquipBase
{
	
	#region ライフサイクル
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
	#endregion
}
