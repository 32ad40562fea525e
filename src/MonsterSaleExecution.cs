/*
 * Shows the sale confirmation popup for a chosen set of monsters and sends the sale request on
 * confirmation. SetReceiver links it to the MonsterSale owner, and awakeControll caches the
 * widgets and hides the icon_00 template. SetSalelUnit clones that template into a reused card
 * pool, fills the cards, collects the inventory ids and writes the money and point text for before
 * and after the sale. The yes button sends those ids to the owner's ReqSellInventory, so
 * SetSalelUnit has to run before confirming.
 */
using System;
using System.Collections.Generic;

using Extensions;

using UnityEngine;

/**
 * @brief		売却 確認画面
 */
public class MonsterSaleExecution : UIControllBase
{
    /// <summary>
    /// Looked up again on every access instead of being kept in a field.
    /// </summary>
    public MstDefines mstDefines
    {
        get
        {
            return MstDefinesGetter.GetCommon();
        }
    }

    /// <summary>
    /// Owner screen set by SetReceiver; both button handlers do nothing while it is null.
    /// </summary>
    private MonsterSale saleRoot;

    private UIPanel rootPanel;
    private UILabel Label_text;
    private UILabel Label_sale;
    private UIGrid grid;
    private UIButton popup_btn_02_left;
    private UIButton popup_btn_02_right;

    /// <summary>
    /// Hidden icon_00 object found in awakeControll and cloned for each card slot that SetSalelUnit
    /// adds.
    /// </summary>
    private UnityEngine.Object cardobj_origin;
    /// <summary>
    /// Card pool that only grows: SetSalelUnit reuses existing entries and hides the ones beyond
    /// the current selection.
    /// </summary>
    private List<UICardControll> saleCards = new List<UICardControll>();

    public int sale_max
    {
        get
        {
            return MonsterSale.sale_max;
        }
    }

    public UserProfile profile
    {
        get
        {
            return ParameterUserProfile.OwnerProfile;
        }
    }
    /// <summary>
    /// Inventory ids of the shown cards in display order, rebuilt by each SetSalelUnit call and
    /// sent by OnYesButton.
    /// </summary>
    private List<int> saleIds = new List<int>();

    private Animator animator;
    private BRINENEX_Animator_Controll mAnimController;	//BRINENEX_Animator_Controllコンポーネント

    /// <summary>
    /// Showing always activates the object and plays IN. Hiding plays OUT only when anim is true
    /// and the animator has at least one layer; otherwise it goes straight to STOP, which is the
    /// path updateControll takes.
    /// </summary>
    public void SetView(bool flag, bool anim = false)
    {
        if (animator != null && 0 < animator.layerCount && anim != false)
        {
            if (flag)
            {
                gameObject.SetActive(flag);

                mAnimController.setBool(BRINENEX_Animator_Controll.types.IN);
            }
            else
            {
                //アニメーション実行が完了したら
                mAnimController.setBool(BRINENEX_Animator_Controll.types.OUT, () =>
                {
                }, true);
            }
        }
        else
        {
            if (flag)
            {
                gameObject.SetActive(flag);

                mAnimController.setBool(BRINENEX_Animator_Controll.types.IN);
            }
            else
            {
                //アニメーション実行が完了したら
                mAnimController.setBool(BRINENEX_Animator_Controll.types.STOP, () =>
                {
                }, true);
            }
        }
    }

    public void SetReceiver(MonsterSale root)
    {
        saleRoot = root;
    }

    public void SetSalelUnit(MonsterJoin[] mjs)
    {
        if (mjs == null)
        {
            return;
        }
        // Grows the pool only by the shortfall: with 3 pooled cards and 5 monsters, clones are
        // made for i = 3 and 4, named SellCard03 and SellCard04.
        for (int i = saleCards.Count; i < mjs.Length; ++i)
        {
            GameObject obj = UnityEngine.Object.Instantiate(cardobj_origin) as GameObject;
            obj.name = string.Format("SellCard{0:00}", i);
            SetParent(obj, grid.transform);

            // The true argument includes inactive children, so accessory parts are removed even
            // while they are hidden in the clone.
            var buf = obj.GetComponentsInChildren<Transform>(true);
            Array.ForEach(buf, (obj2) =>
            {
                if (obj2.name == "UI_parts_accessory")
                {
                    Destroy(obj2.gameObject);
                }
            });

            UICardControll ucc = obj.AddComponent<UICardControll>();

            saleCards.Add(ucc);
        }
        // num indexes mjs, num2 counts cards at or above the rarity threshold, num3 sums sale TP
        // and num4 sums sale spirits.
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        this.saleIds.Clear();
        foreach (UICardControll current in this.saleCards)
        {
            if (num < mjs.Length)
            {
                NGUITools.SetActive(current.gameObject, true);
                current.monsterJoin = mjs[num];
                if (Define._RareThreshold <= mjs[num].mst.rare)
                {
                    num2++;
                }
                this.saleIds.Add(mjs[num].trn.userInventoryId);
                num3 += UtilityGame.CalcSellTP(mjs[num].trn.level, mjs[num].mst.rare);
                num4 += UtilityGame.CalcSellSpirits(mjs[num].mst.rare);
                current.LabelParam = UICardControll.LabelParamEnum.Level;
            }
            else
            {
                // Pooled cards beyond the current selection are hidden and unlinked so they keep
                // no stale monster.
                NGUITools.SetActive(current.gameObject, false);
                current.monsterJoin = null;
            }
            num++;
        }
        if (this.Label_text != null)
        {
            // The rarity warning text set in startControll is shown only when at least one card
            // reaches the threshold.
            NGUITools.SetActive(this.Label_text.gameObject, 0 < num2);
        }
        if (this.Label_sale != null)
        {
            int money = this.profile.money;
            int rarePoint = this.profile.rarePoint;
            // Balances after the sale, capped at the profile maxima: money 900, maxMoney 1000 and
            // num3 300 give num5 = 1000.
            int num5 = (this.profile.money + num3 <= this.profile.maxMoney) ? (this.profile.money + num3) : this.profile.maxMoney;
            int num6 = (this.profile.rarePoint + num4 <= this.profile.maxRarePoint) ? (this.profile.rarePoint + num4) : this.profile.maxRarePoint;
            string text;
            // The spirits variants are used only when the sale yields spirits, and a _Limit
            // variant when either total would pass its maximum; with no spirits only money is
            // checked. Each message gets the current value followed by the capped result.
            if (0 < num4)
            {
                if (this.profile.money + num3 > this.profile.maxMoney || this.profile.rarePoint + num4 > this.profile.maxRarePoint)
                {
                    text = Messages.get(base.transform, "MonsterSale.CalcMessageWithSpirits_Limit", new object[]
                    {
                        money,
                        num5,
                        rarePoint,
                        num6
                    });
                }
                else
                {
                    text = Messages.get(base.transform, "MonsterSale.CalcMessageWithSpirits", new object[]
                    {
                        money,
                        num5,
                        rarePoint,
                        num6
                    });
                }
            }
            else if (this.profile.money + num3 > this.profile.maxMoney)
            {
                text = Messages.get(base.transform, "MonsterSale.CalcMessage_Limit", new object[]
                {
                    money,
                    num5
                });
            }
            else
            {
                text = Messages.get(base.transform, "MonsterSale.CalcMessage", new object[]
                {
                    money,
                    num5
                });
            }
            this.Label_sale.text = text;
        }
        // Asks the NGUI grid to lay out its children again on its next update, because cards were
        // shown or hidden above.
        this.grid.repositionNow = true;
    }

    //---------------------------------------------------------

    private void OnNoButton()
    {
        // SendMessage calls GoToCardList by name on the owner's GameObject.
        if (saleRoot != null)
        {
            saleRoot.SendMessage("GoToCardList");
        }
    }

    private void OnYesButton()
    {
        if (saleRoot != null)
        {
            // Sends the ids gathered by the last SetSalelUnit call.
            saleRoot.ReqSellInventory(this.saleIds.ToArray());
        }
    }

    //---------------------------------------------------------

    protected override void awakeControll()
    {
        animator = GetComponent<Animator>();

        rootPanel = GetComponentInChildren<UIPanel>();
        rootPanel.depth = 200;

        this.Label_text = base.getWidget<UILabel>("Label_text");
        this.Label_sale = base.getWidget<UILabel>("Label_sale");
        this.grid = base.getWidgetContainer<UIGrid>("grid");
        // icon_00 is kept as the clone source and deactivated so the template itself is not shown
        // in the grid.
        Transform transform = base.findTransform("icon_00");
        if (transform != null)
        {
            this.cardobj_origin = transform.gameObject;
            NGUITools.SetActive(transform.gameObject, false);
        }
        this.popup_btn_02_left = base.getWidgetContainer<UIButton>("popup_btn_02_left");
        if (this.popup_btn_02_left != null)
        {
            // Handlers are bound by method name strings, so these strings must follow any rename
            // of OnNoButton or OnYesButton.
            AddEventTrigger(this.popup_btn_02_left.gameObject, this, "OnNoButton", "onClick");
        }
        this.popup_btn_02_right = base.getWidgetContainer<UIButton>("popup_btn_02_right");
        if (this.popup_btn_02_right != null)
        {
            AddEventTrigger(this.popup_btn_02_right.gameObject, this, "OnYesButton", "onClick");
        }

        //BRINENEX_Animator_Controllコンポーネントの取得、Awakeタイプの設定
        mAnimController = GetComponent<BRINENEX_Animator_Controll>();
        if (mAnimController != null)
        {
            // The controller starts in STOP, so the popup stays still until SetView plays IN.
            mAnimController.AwakeType = BRINENEX_Animator_Controll.types.STOP;
            mAnimController.setBool(BRINENEX_Animator_Controll.types.STOP);
        }
    }

    protected override void startControll()
    {
        // The label keeps its text when the message lookup returns null.
        string text = Messages.get(base.transform, "MonsterSale.RareWarrning", new object[0]);
        if (this.Label_text != null && text != null)
        {
            this.Label_text.text = text;
        }
    }

    protected override void updateControll()
    {
        if (animator != null && 0 < animator.layerCount)
        {
            // Once the base layer reaches Window@disable, SetView(false) without animation
            // switches to STOP; this repeats on each frame that the state lasts.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Window@disable"))
            {
                SetView(false);
            }
        }
    }

    protected override void destroyControll()
    {
    }
}
