/*
 * Top-level gacha screen frame that switches between the normal menu view and the card-info view.
 * It stores itself in the static instance from its first frame and holds the card-up window and
 * card-info panel handed to it, forwarding the window to the panel whenever both are known.
 * SetDetailView toggles which of GachaTopMenu and the card-info panel is active, and shows or
 * hides the lobby footer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//
//ガチャ上部部分　フレーム
//
public class GachaTop : UIControllBase {

    public enum DetailMode
    {
        Normal,
        CardInfo,
    }

    DateTime pre_time_LoadJsons_Gachasetting = DateTime.MinValue;

    UISprite bgBase;

    LoadJsons_Gachasetting loadJsons; //直接使わない

	private GachaCardUpWindow cardUpWindow;
	private GachaCardInfo cardInfo;

    public static GachaTop instance;
    void MenuResseting()
    {
        GachaTopMenu menu = GetComponentInChildren<GachaTopMenu>();
        // Sends Resetting by name to the GameObject of the first GachaTopMenu found among the
        // children; ReqGachasetting goes through this path.
        menu.SendMessage("Resetting");
    }

    void ReqGachasetting()
    {
        MenuResseting();
    }

    protected override void awakeControll()
    {
        bgBase = getWidget<UISprite>("bg_base");
    }
	// 1フレーム目から呼ばれます
	protected override void startControll()
	{
        // Set in startControll rather than in awake, so getInstance returns null before the first
        // frame.
        instance = this;
	}

	// 毎フレーム呼ばれます
	protected override void updateControll()
	{
	}

    // デストロイされると呼ばれます
    protected override void destroyControll()
    {
    }

    public void SetCardUpWindow(GachaCardUpWindow window)
    {
        cardUpWindow = window;
		if(cardInfo){
			// Forwarded at once if the info panel already exists. The CardInfo view forwards it
			// again when shown, which covers either order of setup.
			cardInfo.SetCardUpWindow(cardUpWindow);
		}
    }

	public void SetGachaCardInfo(GachaCardInfo window)
    {
        cardInfo = window;
    }

    public void SetGachaCardInfo2MonsterJoin(MonsterJoin mj)
    {
		if(cardInfo){
			cardInfo.SetMonsterJoin(mj);
		}
    }

    public void OnGachaCardInfoBack()
    {
        SetDetailView(DetailMode.Normal);
    }
    public static GachaTop getInstance()
    {
        return instance;
    }
    /// <summary>
    /// Static, so every GachaTop shares it; it blocks a second SetDetailView until the coroutine
    /// releases it.
    /// </summary>
    static bool mBrock_SetDetailView = false;
    public IEnumerator coroutine_SetDetailView(DetailMode aMode)
    {
        switch (aMode)
        {
            case DetailMode.Normal:
                {
                    if (cardInfo)
                    {
                        NGUITools.SetActive(cardInfo.gameObject, false);
                    }
                    LobbyFooterController.SetVisibilty(true);
                    if (GachaTopMenu.getInstance())
                    {
                        NGUITools.SetActive(GachaTopMenu.getInstance().gameObject, true);
                        GachaTopMenu.getInstance().ResetRecommendInfo();
                    }
                }
                break;
            case DetailMode.CardInfo:
                {
                    if (GachaTopMenu.getInstance())
                    {
                        NGUITools.SetActive(GachaTopMenu.getInstance().gameObject, false);
                    }
                    if (cardInfo)
                    {
                        NGUITools.SetActive(cardInfo.gameObject, true);
                        cardInfo.SetCardUpWindow(cardUpWindow);
                    }
                    LobbyFooterController.SetVisibilty(false);
                }
                break;
        }
        // The coroutine has no yield before this point, so Unity runs it this far inside
        // StartCoroutine and the lock is released within the same SetDetailView call.
        mBrock_SetDetailView = false;
        yield break;
    }
    public void SetDetailView(DetailMode aMode)
    {
        if(mBrock_SetDetailView == false)
        {
            mBrock_SetDetailView = true;
            StartCoroutine(coroutine_SetDetailView(aMode));
        }
    }
}
