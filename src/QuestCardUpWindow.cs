/*
 * Registers itself upward through SetCardUpWindow once base setup finishes, and starts hidden
 * until a card opens it.
 */
using UnityEngine;

using MultiPlay;
using SpecialEventClasses;
using ECC_ControllBase;

//------------------------------------------------------------ 
/// <summary>
/// クエストのカードの大きいモードの窓
/// </summary>	
public class QuestCardUpWindow : CardUpWindow
{
    protected override void awakeControll()
    {
        base.awakeControll();

        SendMessageUpwards("SetCardUpWindow", this);

		SetView(false);
	}
};
