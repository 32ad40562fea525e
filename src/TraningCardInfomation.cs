/// <summary>
/// Card information panel that shows a card's name and its explanation text. SetMonsterJoin stores
/// the card and redraws: chara_name comes from mst.name, Label_effect_detail from
/// CardExplaineGetter by mst.index, and then the category table is told to reposition.
/// awakeControll must run first to find those widgets. With no card or no mst only the base redraw
/// runs, and SetViewMode just records the mode.
/// </summary>
public class TraningCardInfomation : CardInfomationBase
{
	public TraningCardDetail.ViewMode viewMode;

    private enum strengthen_break_sprite
	{
		strengthen_break_off,
		strengthen_break_on,
	};

	private UITable			category;
	private UILabel			chara_name;
	private UILabel			Label_effect_detail;

	private MonsterJoin		_monsterJoin;

    private MstDefines mstDefines { get { return MstDefinesGetter.GetCommon(); } }

	public void SetMonsterJoin(MonsterJoin mj) {
		_monsterJoin = mj;
		UpdateParamView();
	}

    public void SetViewMode (TraningCardDetail.ViewMode mode)
    {
        viewMode = mode;
    }

	protected override void awakeControll()
	{
		base.awakeControll();

		// アサイン
		category				= getWidgetContainer<UITable>("category");
		chara_name				= getWidget<UILabel>("chara_name");
		Label_effect_detail		= getWidget<UILabel>("Label_effect_detail");

	}

	protected override void startControll()
	{
		base.startControll();
	}

	protected override void updateControll()
	{
		base.updateControll();
	}

	protected override void destroyControll()
	{
		base.destroyControll();
	}

	protected override void UpdateParamView()
	{
		if (_monsterJoin != null && _monsterJoin.mst != null)
		{
			chara_name.text = _monsterJoin.mst.name;
			if(Label_effect_detail != null) {
				Label_effect_detail.text = CardExplaineGetter.GetCardExplaine(_monsterJoin.mst.index);
			}
			if(category != null) {
				category.repositionNow = true;
			}
		}

		base.UpdateParamView();
	}
}
