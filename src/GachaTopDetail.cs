/*
 * Pop-up listing a gacha's rarity rates and every card it can award. SetParam stores the page data
 * and fills the view at once if a prize list is already cached on it. Otherwise it adds a
 * LoadJsons_GetGachaPrizeList component whose onFinish callback saves the result on the page data
 * before filling. Filling sorts rarities from high to low, builds the rate label, clones a hidden
 * template row into the grid for each card, and updates the scroll view after a delay. Closing
 * destroys the whole object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// ガチャ Ratio詳細ビュー
/// </summary>
public class GachaTopDetail : IMultiInfoPanel
{
    GameObject item_origin;
    GameObject btn_close;
    UILabel Label_probability;
    UILabel Label_title;

    UIScrollView scrollview;
    UIGrid gridCardNameList;
    List<GameObject> cardNames;

    GachaTopMenu.PageData _pageData;
	
	protected override void awakeControll()
	{
        //close
        UIButton widgetContainerClose = getWidgetContainer<UIButton>("btn_close");
        if (widgetContainerClose)
        {
            btn_close = widgetContainerClose.gameObject;
            AddEventTrigger(btn_close, this, "OnClose", "onClick");
        }
        //prob
        Label_probability = getWidget<UILabel>("Label_probability");
        //title
        Label_title = getWidget<UILabel>("Label_title");

        gridCardNameList = getWidgetContainer<UIGrid>("offset_grid");
        // The scroll view is expected on the grid's direct parent.
        scrollview = gridCardNameList.transform.parent.GetComponent<UIScrollView>();

        //item origin
        Transform item = gridCardNameList.transform.FindChild("card_rarity_00");
        // Falls back to the only child when the named template row is absent; with no template at
        // all, the card list is skipped.
        if (item == null && gridCardNameList.transform.childCount == 1)
        {
            item = gridCardNameList.transform.GetChild(0);
        }

        if (item)
        {
            item_origin = item.gameObject;
            // The template stays hidden and only its clones are shown.
            NGUITools.SetActive(item_origin, false);
        }

        cardNames = new List<GameObject>();
	}

	// 1フレーム目から呼ばれます
	protected override void startControll()
	{
	}

	// 毎フレーム呼ばれます
	protected override void updateControll()
	{ 
	}
	
    // デストロイされると呼ばれます
    protected override void destroyControll()
    {
    }

    //　戻るボタン
    void OnBackButton()
    {
        OnClose();
    }

    //閉じる
    void OnClose()
    {
        Destroy(gameObject);
    }

    void ClearItemAll()
    {
        if (cardNames == null)
            return;

        cardNames.ForEach((GameObject obj) => {
            Destroy(obj);
        });
    }

    void SetPrizeListParam(GachaTopMenu.PageData pageData)
    {
        //ガチャ名
        if (Label_title && pageData.onceGacha != null)
        {
            Label_title.text = pageData.onceGacha.name;
        }
        else if (Label_title && pageData.moreGacha != null)
        {
            Label_title.text = pageData.moreGacha.name;
        }


        //抽選数
        if (Label_probability && pageData.gachaPrizeList != null)
        {
            var rarityInfo = pageData.gachaPrizeList.rarityInfo;
            // Sorts the shared list in place by descending rarity, so the page data keeps this
            // order afterwards.
            rarityInfo.Sort((GetGachaPrizeList.RarityInfo x, GetGachaPrizeList.RarityInfo y) => {
                return y.rarity - x.rarity;
            });

            string value = string.Empty;
            foreach (GetGachaPrizeList.RarityInfo info in rarityInfo)
            {
                if (String.IsNullOrEmpty(value))
                {
                    // Rarity and ratio are stored times ten, so rarity 50 with ratio 35 shows as
                    // the rare mark, then 5, then 3.5%. Entries after the first are separated by
                    // two spaces.
                    value = string.Format("{0}{1}:{2}%", Define._rare_mark, info.rarity / 10, info.ratio / 10.0f);
                }
                else
                {
                    value += string.Format("  {0}{1}:{2}%", Define._rare_mark, info.rarity / 10, info.ratio / 10.0f);
                }
            }

            Label_probability.text = value;

        }

        //解禁モンスター一覧
        if (item_origin != null && pageData.gachaPrizeList != null)
        {
            var mon_dict = ISettingGetter<LitJson.JsonData, MstMonster>.GetAll();

            List<GetGachaPrizeList.PrizeInfo> prizeinfo = pageData.gachaPrizeList.prizeInfo;
            prizeinfo.Sort((GetGachaPrizeList.PrizeInfo x, GetGachaPrizeList.PrizeInfo y) =>
            {
                return y.rarity - x.rarity;
            });

            int cnt = 0;
            foreach (GetGachaPrizeList.PrizeInfo info in prizeinfo)
            {
                foreach (GetGachaPrizeList.PrizeInfo.RatioInfo ratio in info.ratioInfo)
                {
                    GameObject item = Instantiate(item_origin) as GameObject;
                    UIControllBase.SetParent(item, gridCardNameList.gameObject);
                    // Zero-padded counters (0000, 0001 and so on) keep string order equal to
                    // creation order.
                    item.name = cnt.ToString("0000");
                    NGUITools.SetActive(item, true);
                    UILabel label = item.GetComponentInChildren<UILabel>();
                    // Each row takes the monster name from the master by the prize's inventoryId
                    // and follows it with the rarity divided by ten.
                    label.text = string.Format("{0}({1}{2})", mon_dict[ratio.inventoryId.ToString()].name, Define._rare_mark, info.rarity / 10);
                    cnt++;
                }
            }

            // Asks the grid to lay out the newly added rows.
            gridCardNameList.repositionNow = true;
        }

        if (scrollview != null)
        {
            // The scroll position is refreshed only after Define._update_scrollbar_waittime, which
            // gives the grid time to reposition.
            gameObject.AddComponent<Timer>().WaitForCallback(Define._update_scrollbar_waittime, () => { scrollview.UpdatePosition(); });
        }
    }

    void ApiResult(GetGachaPrizeList gachaPrizeList)
    {
        if (_pageData != null)
        {
            // Stored on the page data object, so a later SetParam with the same object skips the
            // request.
            _pageData.gachaPrizeList = gachaPrizeList;
            SetPrizeListParam(_pageData);
        }
    }

    public void SetParam(GachaTopMenu.PageData pageData)
    {
        _pageData = pageData;

        if (_pageData.gachaPrizeList != null)
        {
            SetPrizeListParam(_pageData);
        }
        else if (0 <= _pageData.gachaId)
        {
            // A negative gachaId requests nothing and leaves the view empty.
            LoadJsons_GetGachaPrizeList load = gameObject.AddComponent<LoadJsons_GetGachaPrizeList>();
            Debug.Log("pageData.gachaId={0}", pageData.gachaId);
            load.gacha_id = pageData.gachaId;
            load.onFinish = ApiResult;
        }
    }
}
