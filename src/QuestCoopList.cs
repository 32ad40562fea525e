/*
 * Lists co-op partner entries and opens a detail view for the one chosen. awakeControll stores the
 * object in a static instance so that static callers such as QuestCoopItem can reach it. setPrefab
 * must run before callCreateDetail so the detail is built from the chosen entry's prefabs. The
 * detail opens in a coroutine that runs on the BackGroundFrame instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestCoopList : FriendListBase<QuestCoopItem>
{
    private FriendUnitDetail detail;
    private static QuestCoopList instance;
    /// <summary>
    /// Makes the back-button delegate act once per opened detail; it is reset each time a detail is
    /// created.
    /// </summary>
    private bool calledBackButton;
    /// <summary>
    /// Added to the detail panel's existing depth; for example, a depth of 5 becomes 25, which
    /// layers the detail above lower-depth panels.
    /// </summary>
    private static readonly int detail_depth = 20;

    protected override void awakeControll() 
	{
        instance = this;
        base.awakeControll();
	}

	public static void callCreateDetail( TrnMonster m)
	{
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(instance._callCreateDetail(m));
	}

    /// <summary>
    /// Replaces any earlier detail, raises its depth, hooks the one-shot back action and switches
    /// the dungeon state. It then polls once per frame until getListObject returns the Detail
    /// anchor, and only after that reparents the detail under it.
    /// </summary>
    public IEnumerator _callCreateDetail(TrnMonster m)
    {
        if (this.detail != null)
        {
            Destroy(this.detail.gameObject);
        }
        calledBackButton = false;
        this.detail = instance.CreateDetail(m);
        this.detail.GetComponent<UIPanel>().depth += detail_depth;
        this.detail.backButtonAction += delegate() { 
            if (!calledBackButton)
            {
                calledBackButton = true;
                APEvent_Lobby_Dungeon.StaticEvent_Select_Prev();
            }
        };
        APEvent_Lobby_Dungeon.changeDungeonState(typeof(LLState_Lobby_DungeonCoopDetail), true);
        GameObject detail_anchor;
        while ((detail_anchor = APEvent_Lobby_DungeonCoop.getListObject("Detail")) == null)
        {
            yield return true;
        }
        this.detail.transform.parent = detail_anchor.transform;
    }

	/// <summary>
	/// A tap on an entry's card (its SelectDetail message) opens that entry's detail.
	/// </summary>
	void SelectDetail(GameObject item)
	{
		item.SendMessage(QuestCoopItem.method_createDetail);
	}

	/// <summary>
	/// The static setters write into whichever list last ran awakeControll.
	/// </summary>
	public static void setPrefab(FriendItemTelegram args)
	{
        instance.prefabCard = args.prefabCard;
        instance.prefabDetail = args.prefabDetail;
	}
}
