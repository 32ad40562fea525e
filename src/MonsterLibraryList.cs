/*
 * Builds and refreshes a grid of library cards, one per monster join from
 * MonsterManager.JoinOfLibrary, ordered by library_id and narrowed by rarity, attack-type and
 * unit-type toggles. awakeControll creates one toggle in mFilterFlag for each entry of
 * DefaltFilterValues, all on. The filter code finds a flag's position in that array and reads the
 * same index of a bool array, so the two must stay aligned. updateLibraryCard is a coroutine that
 * reuses or creates card objects, yielding now and then to spread the work over frames, and then
 * hands off to SortAndFilterLibraryCard to rebind cards in sorted order. Card clicks go to the
 * MonsterLibrary passed to SetReceiver.
 */
using DownLoad;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// モンスターライブラリリスト
public class MonsterLibraryList : ListGridControll
{
    /// <summary>
    /// Holds the filtered and sorted LINQ query, not a materialized list. Each Count(), ToArray()
    /// or foreach applies the filter and sort again to the sequence JoinOfLibrary returned when the
    /// query was built.
    /// </summary>
    [SerializeField]
    private IEnumerable<MonsterJoin> lastmonsterjoin;

    private enum UpdateLibraryCardStep
    {
        start,
        step1,
        step2,
        step3,
        end,
    }

    /// <summary>
    /// updateLibraryCard moves this from start to step1 on its first pass, and skips all card work
    /// while it is end.
    /// </summary>
    private UpdateLibraryCardStep _updateLibraryCardStep;
    private int UpdateLibraryCardCreateCount;

    /// <summary>
    /// Order here fixes the index of every toggle: mFilterFlag, FilterToggleText, FilterToggleKey
    /// and the arrays passed to FilterList all use it. For example, AttackTypeA is index 4, so its
    /// state is flags[4].
    /// </summary>
    protected Define.FilterFlag[] DefaltFilterValues = new Define.FilterFlag[]
    {
        Define.FilterFlag.NUnit,Define.FilterFlag.RUnit, Define.FilterFlag.HRUnit,
        Define.FilterFlag.SRUnit,Define.FilterFlag.AttackTypeA, Define.FilterFlag.AttackTypeB,
        Define.FilterFlag.AttackTypeC,Define.FilterFlag.AttackTypeD, Define.FilterFlag.AttackTypeE,
        Define.FilterFlag.CharaUnit,Define.FilterFlag.StrengthUnit
    };

    private List<bool> mFilterFlag;

    /// <summary>
    /// Looks up each flag's enum name in the common master's filter_button table and uses the enum
    /// name itself when there is no entry. For example, a missing "CharaUnit" key shows
    /// "CharaUnit".
    /// </summary>
    public string[] FilterToggleText
    {
        get
        {
            Define.FilterFlag[] flags = GetFilterValues();
            Dictionary<string, string> filterButton = MstDefinesGetter.GetCommon().filter_button;
            List<string> returnTxt = new List<string>();
            foreach (Define.FilterFlag flag in flags)
            {
                if (filterButton.ContainsKey(flag.ToString()))
                {
                    returnTxt.Add(filterButton[flag.ToString()]);
                }
                else
                {
                    returnTxt.Add(flag.ToString());
                }
            }
            return returnTxt.ToArray();
        }
    }

    /// <summary>
    /// Same order as FilterToggleText and FilterFlags, so a UI can pair key[i], text[i] and
    /// flag[i].
    /// </summary>
    public string[] FilterToggleKey
    {
        get
        {
            Define.FilterFlag[] flags = GetFilterValues();
            List<string> returnTxt = new List<string>();
            foreach (Define.FilterFlag flag in flags)
            {
                returnTxt.Add(flag.ToString());
            }
            return returnTxt.ToArray();
        }
    }

    /// <summary>
    /// ToArray returns a copy, so editing the result does not change the toggles. mFilterFlag is
    /// only created in awakeControll, so this cannot be read before that runs.
    /// </summary>
    public bool[] FilterFlags
    {
        get
        {
            return this.mFilterFlag.ToArray();
        }
    }

    /// <summary>
    /// Only passed to CreateCard for new cards. CardBaseSetting later sets Library mode on every
    /// bound card regardless of this value.
    /// </summary>
    protected virtual UICardControll.ViewMode CardViewMode
    {
        get
        {
            return UICardControll.ViewMode.Library;
        }
    }

    public enum ScrollArea
    {
        Normal,
        Short,
    }

    protected UIScrollBar scrollBar;
    protected UIWidget uiPanelArea;
    protected UIAnchor TopLeft;
    protected UIAnchor BottomRight;
    /// <summary>
    /// Filled by InitListObject from the "area" widget and consumed by SetScrollArea, so
    /// InitListObject must run first.
    /// </summary>
    protected Bounds boundsArea;

    protected UIButton remove_btn;

    private MonsterLibrary libraryRoot;

    /// <summary>
    /// Order matters: InitListObject sets up the grid, boundsArea and ItemFrameSize, and
    /// SetScrollArea relies on boundsArea. Loading only runs when the grid exists.
    /// </summary>
    public void CreateList(UnityEngine.Object prefabCard)
    {
        InitListObject(prefabCard);
        SetScrollArea();
        if (uiGrid)
        {
            LoadLibraryCardInfo(prefabCard);
        }
    }

    public void UpdateList(UnityEngine.Object prefabCard)
    {
        UpdateLibraryCardInfo(prefabCard);
    }
    /// <summary>
    /// StopAllCoroutines also ends a running SortAndFilterLibraryCard on this behaviour, so two
    /// passes never bind the same cards at once.
    /// </summary>
    public void RestUpdateList(UnityEngine.Object prefabCard)
    {
        StopAllCoroutines();
        StartCoroutine(updateLibraryCard(prefabCard));
    }

    /// <summary>
    /// Disables the button of each card whose trn id matches an entry in mjs and enables every
    /// other card that has a monsterJoin. Cards with no monsterJoin are left untouched, and entries
    /// or cards without trn never match. Array.Find throws on a null array, so mjs must not be
    /// null.
    /// </summary>
    public void SetDisableCard(MonsterJoin[] mjs)
    {
        itemBases.ForEach((item) =>
        {
            CardObjBase card = item as CardObjBase;
            if (card != null && card.monsterJoin != null)
            {
                var waner = Array.Find<MonsterJoin>(mjs, (MonsterJoin obj) =>
                {
                    return obj != null && obj.trn != null
                                       && card.monsterJoin != null && card.monsterJoin.trn != null
                                       && obj.trn.id == card.monsterJoin.trn.id;
                });
                if (waner != null)
                {
                    card.SetButtonEnable(false);
                }
                else
                {
                    card.SetButtonEnable(true);
                }
            }
        });
    }

    public void SetEnableCardAll(bool flag)
    {
        itemBases.ForEach((item) =>
        {
            CardObjBase card = item as CardObjBase;
            if (card != null)
            {
                card.SetButtonEnable(flag);
            }
        });
    }

    /// <summary>
    /// Only turns every toggle back on. The grid is not refiltered until FilterList or
    /// SortAndFilterLibraryCardInfo runs.
    /// </summary>
    public void ResetFilterFlag()
    {
        if (this.mFilterFlag != null)
        {
            for (int i = 0; i < this.mFilterFlag.Count; i++)
            {
                this.mFilterFlag[i] = true;
            }
        }
    }

    public void SetView(bool flag)
    {
        NGUITools.SetActive(this.gameObject, flag);
    }

    public void SetReceiver(MonsterLibrary root)
    {
        libraryRoot = root;
    }

    private Define.FilterFlag[] GetFilterValues()
    {
        return DefaltFilterValues;
    }

    private void loadLibraryCard(UnityEngine.Object prefabCard)
    {
    }

    /// <summary>
    /// ContextMenu lets Recalculation be run from this component's inspector menu in the Unity
    /// editor.
    /// </summary>
    [ContextMenu("Recalculation")]
    void Recalculationtest()
    {
        Recalculation();
    }


    IEnumerator updateLibraryCard(UnityEngine.Object prefabCard)
    {

        // When the step is end, only the final Recalculation below runs.
        if (_updateLibraryCardStep != UpdateLibraryCardStep.end)
        {

            // A grid with no column limit (0 or less) is treated as 10 per line.
            int maxPerLine = GridMaxPerLine;
            if (maxPerLine <= 0)
            {
                maxPerLine = 10;
            }

            currentfilterflags = FilterFlags;

            // Flags are compared by their string form. Only a change hides every card, resets the
            // camera and rebuilds the query, so an unchanged filter keeps the previous
            // lastmonsterjoin.
            if (getFlagString(FilterFlags) != getFlagString(lastfilterflags))
            {

                SetVisibleAll(false);
                InitCameraPosition();

                lastfilterflags = FilterFlags;

                lastmonsterjoin = from c in MonsterManager.JoinOfLibrary()
                                  where FilterMonsterJoin(c, FilterFlags)
                                  select c;

                lastmonsterjoin = SortMonsterJoin(lastmonsterjoin);
            }


            int lastLine = lastmonsterjoin.Count() - maxPerLine;
            if (lastLine < 0)
            {
                lastLine = 0;
            }

            if (_updateLibraryCardStep == UpdateLibraryCardStep.start)
            {
                _updateLibraryCardStep = UpdateLibraryCardStep.step1;
                UpdateLibraryCardCreateCount = 0;
            }

            // Card work happens only when there are fewer card objects than entries. The loop then
            // walks every entry from index 0: lower indices rebind existing cards, and higher ones
            // create new cards.
            if (itemBases.Count < lastmonsterjoin.Count())
            {
                MonsterJoin[] tempList = lastmonsterjoin.ToArray();

                for (int i = 0; i < tempList.Length; i++)
                {
                    MonsterJoin mj = tempList[i];

                    setCreateCardAddCardBase(prefabCard, lastmonsterjoin, mj, lastLine, i);
                    setCardView(prefabCard, lastmonsterjoin, mj, lastLine, i);

                    // i == 0 always matches, so layout is recalculated and a frame is yielded at
                    // the start. With an interval of 20 it also happens at i = 20, 40 and so on.
                    // Both intervals must be non-zero, or the modulo throws.
                    if (i % mRecalculationInterval == 0)
                    {

                        Recalculation();

                        yield return true;
                    }

                    while (!isCardView(i))
                    {
                        yield return true;
                    }
                    if (i % yieldnum == 0)
                    {
                        yield return true;
                    }
                }

            }

            // SortAndFilterLibraryCardInfo starts the sort coroutine, which runs up to its first
            // yield at once and sets lastfilterflags to the current flags. This line then
            // overwrites it with an empty array, so the next update compares against an empty flag
            // set.
            if (lastfilterflags.Length > 0)
            {
                SortAndFilterLibraryCardInfo();
                lastfilterflags = new bool[0];
            }
        }


        Recalculation();

        yield break;
    }

    /// <summary>
    /// Reuses itemBases[request] when it exists. Otherwise it adds a positioned card base and
    /// attaches a UICardControll built from the prefab. It then binds mj and applies the library
    /// click rules.
    /// </summary>
    void setCreateCardAddCardBase(UnityEngine.Object prefabCard, IEnumerable<MonsterJoin> mjs,
                                          MonsterJoin mj, int lastLine, int request)

    {
        
        CardObjBase cardbase;
        if (itemBases.Count > request)
        {
            cardbase = itemBases[request] as CardObjBase;
        }
        else
        {

            cardbase = AddCardBase(request);
            setCreateCard(prefabCard, cardbase);
        }

        if (cardbase != null)
        {
            cardbase.monsterJoin = mj;
            CardBaseSetting(ref cardbase);
        }
    }

    /// <summary>
    /// Does nothing when no card exists at that index. Otherwise it shows the card and marks it
    /// visible.
    /// </summary>
    void setCardView(UnityEngine.Object prefabCard, IEnumerable<MonsterJoin> mjs,
                                          MonsterJoin mj, int lastLine, int request)
    {
        if (itemBases.Count <= request)
        {
            return;
        }
        ItemObjBase item = itemBases.ElementAt(request);
        CardObjBase cardbase = item as CardObjBase;
        cardbase.SetCardView(true);
        item.baseVisible = true;
    }

    bool isCardView(int request)
    {
        return true;
    }


    /// <summary>
    /// Hides every card, sorts the given joins and records the current flags as lastfilterflags.
    /// After one frame it rebinds existing cards in sorted order and never creates new ones. For
    /// example, with 3 cards and 5 entries only the first 3 entries are shown. Cards past the entry
    /// count stay hidden from SetVisibleAll(false).
    /// </summary>
    IEnumerator SortAndFilterLibraryCard(IEnumerable<MonsterJoin> mjs)
    {
        SetVisibleAll(false);
        InitCameraPosition();

        int count = 0;
        int maxPerLine = GridMaxPerLine;
        if (maxPerLine <= 0)
        {
            maxPerLine = 10;
        }

        lastmonsterjoin = SortMonsterJoin(mjs);
        lastfilterflags = this.FilterFlags;

        int lastLine = lastmonsterjoin.Count() - maxPerLine;
        if (lastLine < 0)
        {
            lastLine = 0;
        }

        yield return true;

        foreach (MonsterJoin mj in lastmonsterjoin)
        {
            if (count < itemBases.Count)
            {
                CardObjBase cardbase = itemBases[count] as CardObjBase;
                cardbase.monsterJoin = mj;
                CardBaseSetting(ref cardbase);
                cardbase.SetCardView(true);
            }
            else
            {
                break;
            }
            count++;
            // Yields a frame every mSortRecalculationInterval bindings to spread a long list over
            // frames.
            if ((count % mSortRecalculationInterval) == 0)
            {
                yield return true;
            }
        }

        Recalculation();

        yield break;
    }

    /// <summary>
    /// When CreateCard returns nothing, uiCardControll stays unset and CardBaseSetting skips that
    /// card.
    /// </summary>
    void setCreateCard(UnityEngine.Object prefabCard, CardObjBase cardbase)
    {
        UICardControll cardControll = CreateCard(prefabCard as GameObject, cardbase, CardViewMode);
        if (cardControll)
        {
            cardbase.uiCardControll = cardControll;
        }
    }

    /// <summary>
    /// The card size is measured only once: while ItemFrameSize is still zero, a temporary copy of
    /// the prefab is instantiated, its widget bounds are read, and the copy is destroyed.
    /// </summary>
    protected void InitListObject(UnityEngine.Object prefabCard)
    {
        InitGridObject();

        if (uiPanelArea != null)
        {
            boundsArea = NGUIMath.CalculateRelativeWidgetBounds(uiPanelArea.transform);
        }


        if (prefabCard && ItemFrameSize == Vector3.zero)
        {
            GameObject gobj = Instantiate(prefabCard) as GameObject;
            if (gobj)
            {
                Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(gobj.transform);
                ItemFrameSize = bounds.size;
                Destroy(gobj);
            }
        }
    }

    protected CardObjBase AddCardBase(int indexNo)
    {
        CardObjBase cardbase = this.AddItemBase<CardObjBase>(indexNo);
        Transform tras = cardbase.transform;
        // When the remove button is visible, every card shifts by one cell so the first cell stays
        // free for it. When remove_btn was not found in awakeControll, no shift is applied.
        int request = indexNo + (remove_btn == null || NGUITools.GetActive(remove_btn.gameObject) == false ? 0 : 1);
        int line = 0;
        if (uiGrid.maxPerLine > 0)
        {
            line = (int)(request / uiGrid.maxPerLine);
            request = request % uiGrid.maxPerLine;
        }
        float setZ = tras.localPosition.z;
        Vector3 pos = uiGrid.arrangement != UIGrid.Arrangement.Horizontal ?
                               new Vector3(uiGrid.cellWidth * line, -uiGrid.cellHeight * request, setZ) :
                               new Vector3(uiGrid.cellWidth * request, -uiGrid.cellHeight * line, setZ);
        tras.localPosition = pos;
        return cardbase;
    }

    protected void LoadLibraryCardInfo(UnityEngine.Object prefabCard)
    {
        loadLibraryCard(prefabCard);
    }

    protected void UpdateLibraryCardInfo(UnityEngine.Object prefabCard)
    {
        StopAllCoroutines();
        StartCoroutine(updateLibraryCard(prefabCard));
    }

    /// <summary>
    /// Drops joins without master data, filters with the current toggles and starts the sort
    /// coroutine. Unlike UpdateLibraryCardInfo, it starts the coroutine without stopping others
    /// first.
    /// </summary>
    protected void SortAndFilterLibraryCardInfo()
    {
        System.Func<IEnumerable<MonsterJoin>> sortAndFilterItem = () =>
        {
            var mjs = FilterMonsterJoin(from c in MonsterManager.JoinOfLibrary() where c.mst != null select c, FilterFlags);
            return mjs;
        };

        StartCoroutine(SortAndFilterLibraryCard(sortAndFilterItem()));
    }

    /// <summary>
    /// SendMessage calls OnStart on the scroll bar's components. Both anchors are then retargeted
    /// to the area widget, and the scroll area is fitted to boundsArea, updating uiGridPanel by
    /// ref.
    /// </summary>
    protected void SetScrollArea()
    {

        if (this.scrollBar != null)
        {
            this.scrollBar.SendMessage("OnStart");
        }
        if (uiPanelArea != null)
        {            
            if (TopLeft != null)
            {
                TopLeft.container = uiPanelArea.gameObject;
            }
            if (BottomRight != null)
            {
                BottomRight.container = uiPanelArea.gameObject;
            }
            scrollBarCtrl.ChangeScrollArea(boundsArea, ref uiGridPanel);
        }
    }

    /// <summary>
    /// Opens the detail only for joins with library data, which matches the cards CardBaseSetting
    /// makes clickable.
    /// </summary>
    protected void OnCardClick(UICardControll ucc)
    {
        if (libraryRoot != null && ucc.monsterJoin != null
            && ucc.monsterJoin.lib != null)
        {
            libraryRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.Library);
        }
    }

    /// <summary>
    /// Same action as a click, so a long press opens the same library detail view.
    /// </summary>
    protected void OnCardLongPress(UICardControll ucc)
    {
        if (libraryRoot != null && ucc.monsterJoin != null
            && ucc.monsterJoin.lib != null)
        {
            libraryRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.Library);
        }
    }

    protected bool CheckFilter(MonsterJoin mj)
    {
        return true;
    }

    /// <summary>
    /// A card is clickable only when its join has both master and library data. For example, a join
    /// with mst but a null lib is shown but cannot be clicked.
    /// </summary>
    protected void CardBaseSetting(ref CardObjBase cardBase)
    {
        UICardControll ucc = cardBase.uiCardControll;
        if (ucc != null)
        {
            ucc.SetViewMode(UICardControll.ViewMode.Library);
            MonsterJoin mJoin = cardBase.monsterJoin;
            bool flag = false;
            if (mJoin != null && mJoin.mst != null)
            {
                flag = (mJoin.lib != null);
            }
            
            ucc.SetPossibleClick(flag);
        }
    }

    /// <summary>
    /// Applies the new flags only when the array has at least as many entries as mFilterFlag. Extra
    /// entries are ignored, and a shorter array changes nothing and skips the refilter.
    /// </summary>
    protected void FilterList(bool[] flags)
    {
        if (this.mFilterFlag.Count <= flags.Length)
        {
            for (int i = 0; i < this.mFilterFlag.Count; i++)
            {
                this.mFilterFlag[i] = flags[i];
            }

            SortAndFilterLibraryCardInfo();
        }
    }

    /// <summary>
    /// Hides remove_btn at start, so AddCardBase shifts no cells unless it is shown later. Builds
    /// one true toggle per filter value, 11 in all.
    /// </summary>
    protected override void awakeControll()
    {
        base.awakeControll();
        this.scrollBar = this.getWidgetContainer<UIScrollBar>("Scroll Bar");
        this.uiPanelArea = this.getWidget<UIWidget>("area");
        this.TopLeft = this.findMonoBehaviour<UIAnchor>("TopLeft");
        this.BottomRight = this.findMonoBehaviour<UIAnchor>("BottomRight");

        this.remove_btn = this.getWidgetContainer<UIButton>("remove_btn");
        if (this.remove_btn != null)
            NGUITools.SetActive(this.remove_btn.gameObject, false);

        this.mFilterFlag = new List<bool>();
        foreach (Define.FilterFlag flag in GetFilterValues())
        {
            this.mFilterFlag.Add(true);
        }
    }

    protected override void startControll()
    {
        base.startControll();
        // Makes this object the grid root used by the base list control.
        gridGobj = gameObject;
    }

    protected override void updateControll()
    {
        base.updateControll();
    }

    protected override void destroyControll()
    {
        base.destroyControll();
    }

    /// <summary>
    /// Sorts ascending by library_id with deferred LINQ. OrderBy is stable, so joins with equal ids
    /// keep their source order.
    /// </summary>
    static IEnumerable<MonsterJoin> SortMonsterJoin(IEnumerable<MonsterJoin> mjs)
    {
        var mjItem = from c in mjs orderby c.mst.library_id select c;

        return mjItem;
    }

    IEnumerable<MonsterJoin> FilterMonsterJoin(IEnumerable<MonsterJoin> mjs, bool[] flags)
    {
        var mjItem = from c in mjs where FilterMonsterJoin(c, flags) select c;

        return mjItem;
    }

    /// <summary>
    /// Applies three checks in turn, and each runs only if the previous one passed. Each check maps
    /// the join's value to a toggle, finds its index in DefaltFilterValues and reads that index of
    /// flags. Plain and plus rarities share a toggle. SSR, UR and their plus forms, and any value
    /// not listed, have no toggle and pass. For example, an R_Plus, Shinen, Chara join passes only
    /// if flags[1], flags[4] and flags[9] are all true.
    /// </summary>
    bool FilterMonsterJoin(MonsterJoin mj, bool[] flags)
    {
        bool flag = CheckFilter(mj);

        var filterList = GetFilterValues().ToList();
        // レアリティのフィルター
        if (flag)
        {
            switch (mj.mst.rare)
            {
                case Defines.RareType.N:
                case Defines.RareType.N_Plus:
                    if (filterList.Contains(Define.FilterFlag.NUnit))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.NUnit)];
                    }
                    break;
                case Defines.RareType.R:
                case Defines.RareType.R_Plus:
                    if (filterList.Contains(Define.FilterFlag.RUnit))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.RUnit)];
                    }
                    break;
                case Defines.RareType.HR:
                case Defines.RareType.HR_Plus:
                    if (filterList.Contains(Define.FilterFlag.HRUnit))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.HRUnit)];
                    }
                    break;
                case Defines.RareType.SR:
                case Defines.RareType.SR_Plus:
                    if (filterList.Contains(Define.FilterFlag.SRUnit))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.SRUnit)];
                    }
                    break;
                case Defines.RareType.SSR:
                case Defines.RareType.SSR_Plus:
                    break;
                case Defines.RareType.UR:
                    break;
                case Defines.RareType.UR_Plus:
                    break;
            }
        }

        // 攻撃タイプのフィルター
        if (flag)
        {
            switch (mj.mst.attribute)
            {
                case Defines.AttributeType.Shinen:
                    if (filterList.Contains(Define.FilterFlag.AttackTypeA))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.AttackTypeA)];
                    }
                    break;
                case Defines.AttributeType.Shounetsu:
                    if (filterList.Contains(Define.FilterFlag.AttackTypeB))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.AttackTypeB)];
                    }
                    break;
                case Defines.AttributeType.Reigan:
                    if (filterList.Contains(Define.FilterFlag.AttackTypeC))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.AttackTypeC)];
                    }
                    break;
                case Defines.AttributeType.Reisetsu:
                    if (filterList.Contains(Define.FilterFlag.AttackTypeD))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.AttackTypeD)];
                    }
                    break;
                case Defines.AttributeType.Muzoku:
                    if (filterList.Contains(Define.FilterFlag.AttackTypeE))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.AttackTypeE)];
                    }
                    break;
            }
        }

        // 兵種のフィルター
        if (flag)
        {
            switch (mj.mst.type)
            {
                case Defines.UnitType.Chara:
                    if (filterList.Contains(Define.FilterFlag.CharaUnit))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.CharaUnit)];
                    }
                    break;
                case Defines.UnitType.Strength:
                    if (filterList.Contains(Define.FilterFlag.StrengthUnit))
                    {
                        flag = flags[filterList.FindIndex((c) => c == Define.FilterFlag.StrengthUnit)];
                    }
                    break;
            }
        }
        return flag;
    }
}
