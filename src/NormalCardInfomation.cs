/*
 * Fills a card information panel from a MonsterJoin. SetMonsterJoin stores the card, redraws the
 * labels through UpdateParamView and rewinds the scroll view. awakeControll must run first,
 * because it looks up the labels, rebirth sprites and skill groups that UpdateParamView writes
 * into, and it wires the profile button and both cooperation cards. A tap on a cooperation card is
 * forwarded with its slot number to the object and method given to SetButtonMethod, and only in
 * Hensei mode. OnRemoveButton sends a cooperation request whose finish callback redraws the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalCardInfomation : CardInfomationBase
{
    /// <summary>
    /// Gates the cooperation taps, which are forwarded only while this is Hensei; it is set through
    /// SetViewMode, or directly because it is public.
    /// </summary>
    public NormalCardDetail.ViewMode viewMode;

	private UITable			category;
	private UILabel			chara_name;
	private UILabel			level_number;
	private UILabel			experience_number;
	private UILabel			next_level_number;
	private UILabel			cost_number;
	private UILabel			rebirth_number;
	/// <summary>
	/// Holds one sprite per possible rebirth and is sized by Define._rebirth_num. An entry stays
	/// null when awakeControll finds no matching widget, and UpdateParamView skips those entries.
	/// </summary>
	private UISprite[]		rebirth_sprites;
	private UILabel			attack_type_number;
	private UILabel			HP_number;
	private UILabel			attack_number;
	private UILabel			defense_number;
	private UILabel			speed_number;
	private GameObject		skill;
	private GameObject		active_skill;
	private UILabel			active_skill_name;
	private UILabel			active_skill_detail;
	private UILabel			active_skill_turn;
	private GameObject		passive_skill;
	private UILabel			Label_passive_skill;
	private UILabel			passive_skill_detail;
	private UILabel			passive_skill_turn;
	private UIButton		btn_profile;
	private UILabel			ability_detail;
	private UILabel			chara_detail_detail;

	/// <summary>
	/// The card being shown. mst supplies the name, stats and skills; trn, which may be null,
	/// supplies the level, rebirth count, experience and inventory id.
	/// </summary>
	private MonsterJoin		_monsterJoin;
	/// <summary>
	/// Receiver and method name for cooperation taps; with no target or an empty method name the
	/// taps are dropped.
	/// </summary>
	private GameObject		buttonTarget;
	private string			clickMethod;

    /// <summary>
    /// The member names double as sprite names, since UpdateParamView assigns them through
    /// ToString(), so renaming a member changes which sprite is shown.
    /// </summary>
    private enum strengthen_break_sprite
	{
		strengthen_break_off,
		strengthen_break_on,
	};

    /// <summary>
    /// Fetched again on every access rather than cached.
    /// </summary>
    private MstDefines mstDefines { get { return MstDefinesGetter.GetCommon(); } }

	/// <summary>
	/// Must be called after awakeControll, since UpdateParamView writes to the labels it assigned.
	/// Passing null leaves the labels unchanged but still resets the scroll.
	/// </summary>
	public void SetMonsterJoin(MonsterJoin mj) {
		_monsterJoin = mj;
		UpdateParamView();
		// Returns the scroll view to its start position so a newly shown card does not inherit the
		// previous scroll offset.
		UIScrollView uiScrollView = this.gameObject.transform.Find("scroll_view").GetComponent<UIScrollView>();
		if (uiScrollView != null) {
			uiScrollView.ResetPosition();
		}
		// This only ever switches the profile button on, for cards whose mst.type is 0;
		// awakeControll starts it hidden.
		if (mj != null && mj.mst != null && mj.mst.type == 0)
        {
			SetProfileButtonEnable(true);
		}
	}

    public void SetViewMode (NormalCardDetail.ViewMode mode)
    {
        viewMode = mode;
    }

	public void SetButtonMethod(GameObject target, string clickmethod) {
		buttonTarget = target;
		clickMethod = clickmethod;
	}

	private void OnRemoveButton() {
		if(_monsterJoin == null || _monsterJoin.trn == null) {
			return;
		}
		int index;
		// index receives the card's position under its parent; a returned parent id of 0 ends the
		// method with no request.
		int organize_inventory_id = LoadJsons_SetCooperation.GetCooperationParent(_monsterJoin.trn.userInventoryId, out index);
		if(organize_inventory_id == 0) {
			return;
		}
		// Replaces any earlier request component with a fresh one carrying this request's
		// callbacks and fields.
		LoadJsons_SetCooperation loadj = this.gameObject.GetComponent<LoadJsons_SetCooperation>();
		if (loadj != null) {
			Destroy (loadj);
		}
		loadj = this.gameObject.AddComponent<LoadJsons_SetCooperation> ();
		loadj.onError = OnSetCooperationError;
		loadj.onFinish = OnSetCooperation;
		loadj.order = index;
		loadj.org_inventory_id = organize_inventory_id;
		// Sends cooperation id 0 for slot index of the parent, and OnSetCooperation redraws the
		// panel when the request finishes.
		loadj.cooperation_id = 0;
	}

	private void OnSetCooperation(int org_inventory_id, int order, int cooperation_id) {
		UpdateParamView ();
	}

	private void OnSetCooperationError() {
	}

	/// <summary>
	/// Forwards a tap on the first cooperation slot as SendMessage(clickMethod, 1). It does nothing
	/// outside Hensei mode, when there is no trn, or when this card is itself registered as a
	/// cooperation inventory.
	/// </summary>
	private void OnCooperation1Click(UICardControll ucc) {
		if (viewMode != NormalCardDetail.ViewMode.Hensei) {
			return;
		}
		if (_monsterJoin == null || _monsterJoin.trn == null) {
			return;
		}
		if (LoadJsons_SetCooperation.IsCooperationInventory (_monsterJoin.trn.userInventoryId)) {
			return;
		}
		if (buttonTarget && !string.IsNullOrEmpty(clickMethod)) {
			buttonTarget.SendMessage(clickMethod, 1);
		}
	}

	/// <summary>
	/// Runs the same checks as OnCooperation1Click but forwards slot number 2.
	/// </summary>
	private void OnCooperation2Click(UICardControll ucc) {
		if (viewMode != NormalCardDetail.ViewMode.Hensei) {
			return;
		}
		if (_monsterJoin == null || _monsterJoin.trn == null) {
			return;
		}
		if (LoadJsons_SetCooperation.IsCooperationInventory (_monsterJoin.trn.userInventoryId)) {
			return;
		}
		if (buttonTarget && !string.IsNullOrEmpty(clickMethod)) {
			buttonTarget.SendMessage(clickMethod, 2);
		}
	}

	private void OnClick_Profile()
	{
		string[] msg_list = { "キャラクター紹介", "　", "ＯＫ" };	// タイトル/内容/ＯＫ
		if (_monsterJoin != null && _monsterJoin.mst != null)
		{
			// The body defaults to a single full-width space and is replaced by the profile text
			// looked up by mst.profile_id.
			msg_list[1] = LoadJsons_MonsterProfile.getProfile(_monsterJoin.mst.profile_id);
		}

		Dictionary<DialogController.selector, DialogController.Customize> actions = new Dictionary<DialogController.selector, DialogController.Customize>()
		{
			{ DialogController.selector.Positive, new DialogController.Customize() { text = msg_list[2], action = () => { DialogController.setActive(false); } } },
		};
		// The single Positive button closes the dialog; the first two entries become its title and
		// body.
		DialogController.setActive(new[] { msg_list[0], msg_list[1] }, actions, DialogRequestManager.Request.RequestType.message);
	}

	public void SetProfileButtonEnable(bool flag) {
		if (btn_profile) {
			btn_profile.gameObject.SetActive (flag);
		}
	}

	protected override void awakeControll()
	{
		base.awakeControll();

		// アサイン
		category				= getWidgetContainer<UITable>("category");
		chara_name				= getWidget<UILabel>("chara_name");
		level_number			= getWidget<UILabel>("level_number");
		experience_number		= getWidget<UILabel>("experience_number");
		next_level_number		= getWidget<UILabel>("next_level_number");
		cost_number				= getWidget<UILabel>("cost_number");
		rebirth_number			= getWidget<UILabel>("rebirth_number");
		// Widgets are named rebirth_01, rebirth_02 and so on, because index i is looked up as i +
		// 1 formatted to two digits.
		rebirth_sprites			= new UISprite[(int)Define._rebirth_num];
		for (int i = 0; i < rebirth_sprites.Length; ++i) {
			rebirth_sprites[i] = getWidget<UISprite>(string.Format("rebirth_{0:00}", i + 1));
		}
		attack_type_number		= getWidget<UILabel>("type_number");
		HP_number				= getWidget<UILabel>("HP_number");
		attack_number			= getWidget<UILabel>("attack_number");
		defense_number			= getWidget<UILabel>("defense_number");
		speed_number			= getWidget<UILabel>("speed_number");
		// Each skill group stays null when its transform is not found.
		Transform skill_tf = findTransform("skill");
		if (skill_tf) skill = skill_tf.gameObject;
		skill_tf = findTransform("active_skill");
		if (skill_tf) active_skill = skill_tf.gameObject;
		active_skill_name		= getWidget<UILabel>("active_skill_name");
		active_skill_detail		= getWidget<UILabel>("active_skill_detail");
		active_skill_turn		= getWidget<UILabel>("active_skill_turn");
		skill_tf = findTransform("passive_skill");
		if (skill_tf) passive_skill = skill_tf.gameObject;
		Label_passive_skill		= getWidget<UILabel>("skill_name");
		passive_skill_detail	= getWidget<UILabel>("skill_detail");
		passive_skill_turn		= getWidget<UILabel>("skill_turn");
		ability_detail			= getWidget<UILabel>("ability_detail");

		// The blind label and sprite are hidden at start-up, and nothing else in this class shows
		// them again.
		UILabel ability_label = getWidget<UILabel>("Label_ability_blind");
		if (ability_label != null) {
			NGUITools.SetActive(ability_label.gameObject, false);
		}
		UISprite ability_sp = getWidget<UISprite>("ability_detail_blind");
		if (ability_sp != null) {
			NGUITools.SetActive(ability_sp.gameObject, false);
		}
		btn_profile				= getWidgetContainer<UIButton>("btn_profile");
		if( btn_profile != null ) {
			AddEventTrigger( btn_profile.gameObject, this, "OnClick_Profile" ) ;
		}
		// The profile button starts hidden, and SetMonsterJoin shows it for cards whose mst.type
		// is 0.
		SetProfileButtonEnable(false);
		// The cooperation slots' cards pass their tap here with the slot's number.
		for (int i = 1; i <= 2; ++i) {
			// Slot i is given the method name OnCooperation1Click or OnCooperation2Click, which
			// matches the handlers above.
			UICardControll cooperation = findMonoBehaviour<UICardControll>(string.Format("cooperation_{0}", i));
			if (cooperation != null) {
				cooperation.SetButtonMethod(gameObject, string.Format("OnCooperation{0}Click", i), string.Empty);
			}
		}
		chara_detail_detail		= getWidget<UILabel>("chara_detail_detail");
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

	/// <summary>
	/// Redraws everything from _monsterJoin. With no card or no mst it changes nothing here, and
	/// base.UpdateParamView runs last in every case.
	/// </summary>
	protected override void UpdateParamView()
	{
		if (_monsterJoin != null && _monsterJoin.mst != null)
		{
			// These are the defaults for a card without trn: level 1, no rebirths and zero
			// experience. The experience label is written only when trn exists, so otherwise it
			// keeps its previous text.
			int		level				= 1;
			int		rebirthCount		= 0;
			int		total_exp			= 0;

			chara_name.text = _monsterJoin.mst.name;
			if (_monsterJoin.trn != null) {
				level = _monsterJoin.trn.level;
				rebirthCount = _monsterJoin.trn.limitbreakCount;
				experience_number.text = _monsterJoin.trn.exp.ToString();
				total_exp = _monsterJoin.trn.exp;
			}

			// The level cap depends on the rebirth count, so it is computed after trn has been
			// read.
			int max_level = UtilityGame.CalcMaxLv(_monsterJoin.mst.level_max, rebirthCount);
			level_number.text			= string.Format("{0}", level, max_level);
			// The remaining experience is next_level minus current_total_exp. If CalcNextLvExp
			// gives 150 and CalcExpFromTotalExp gives 40, the label reads 110; at or above
			// max_level it shows a dash instead.
			int next_level = UtilityGame.CalcNextLvExp(_monsterJoin.mst.rare, level);
			int current_total_exp = UtilityGame.CalcExpFromTotalExp(_monsterJoin.mst.rare, total_exp);
			if (level < max_level) {
				next_level_number.text	= (next_level - current_total_exp).ToString();
			}
			else {
				next_level_number.text	= "-";
			}
			cost_number.text			= _monsterJoin.mst.cost.ToString();
			rebirth_number.text			= string.Format("{0}", rebirthCount);

			// Lights the first rebirthCount sprites. With rebirthCount 2, indexes 0 and 1 get the
			// on sprite and all others the off sprite.
			for (int i = 0; i < Define._rebirth_num; ++i) {
				if (rebirth_sprites[i] != null) {
					if (i < rebirthCount) {
						rebirth_sprites[i].spriteName = strengthen_break_sprite.strengthen_break_on.ToString();
					}
					else {
						rebirth_sprites[i].spriteName = strengthen_break_sprite.strengthen_break_off.ToString();
					}
				}
			}

			// The type label is written only when icon_type has an entry for the attribute;
			// otherwise it keeps its previous text.
			if (mstDefines.icon_type.ContainsKey(_monsterJoin.mst.attribute)) {
				attack_type_number.text		= mstDefines.icon_type[_monsterJoin.mst.attribute];
			}
			// HP and attack are computed from the level and growth data, while defence and speed
			// are copied straight from mst.
			HP_number.text				= UtilityGame.CalcHp(level, _monsterJoin.mst.level_max, _monsterJoin.mst.hit_point, _monsterJoin.mst.hit_point_max, _monsterJoin.mst.hit_point_max2, _monsterJoin.mst.rare, _monsterJoin.mst.growth_type).ToString();
			attack_number.text			= UtilityGame.CalcAtk(level, _monsterJoin.mst.level_max, _monsterJoin.mst.attack, _monsterJoin.mst.attack_max, _monsterJoin.mst.attack_max2, _monsterJoin.mst.rare, _monsterJoin.mst.growth_type).ToString();

			defense_number.text			= _monsterJoin.mst.defence.ToString();
			speed_number.text			= _monsterJoin.mst.moving_force.ToString();

			// An empty skill_id or comboskill skips the lookup and counts as no skill.
			SkillSetting active_skill_setting = string.IsNullOrEmpty(_monsterJoin.mst.skill_id) ? null : ILoadJsonUserDefault<SkillSetting>.GetInstance().Get(_monsterJoin.mst.skill_id);
			ComboSkillSetting passive_skill_setting = string.IsNullOrEmpty(_monsterJoin.mst.comboskill) ? null : ILoadJsonUserDefault<ComboSkillSetting>.GetInstance().Get(_monsterJoin.mst.comboskill);
			// There are three layouts. With an active skill, it fills the active slot and the
			// passive slot shows or hides with the passive skill. With only a passive skill, that
			// skill fills the active slot and the passive slot is hidden and cleared. With
			// neither, the whole skill group is hidden.
			if (active_skill_setting != null) {
				NGUITools.SetActive(skill, true);
				NGUITools.SetActive(active_skill, true);
				active_skill_name.text		= active_skill_setting.skill_name;
				active_skill_detail.text	= active_skill_setting.skill_explain_text;
				active_skill_turn.text		= active_skill_setting.skill_cost.ToString();
				if(passive_skill_setting != null) {
					NGUITools.SetActive(passive_skill, true);
					Label_passive_skill.text	= passive_skill_setting.skill_name;
					passive_skill_detail.text	= passive_skill_setting.skill_explain_text;
					passive_skill_turn.text		= passive_skill_setting.skill_cost.ToString();
				} else {
					NGUITools.SetActive(passive_skill, false);
					Label_passive_skill.text = passive_skill_detail.text = passive_skill_turn.text = "";
				}

			} else if(passive_skill_setting != null) {
				NGUITools.SetActive(skill, true);
				NGUITools.SetActive(active_skill, true);
				NGUITools.SetActive(passive_skill, false);
				Label_passive_skill.text = passive_skill_detail.text = passive_skill_turn.text = "";
				active_skill_name.text		= passive_skill_setting.skill_name;
				active_skill_detail.text	= passive_skill_setting.skill_explain_text;
				active_skill_turn.text		= passive_skill_setting.skill_cost.ToString();
			} else {
				NGUITools.SetActive(skill, false);
			}

			// The ability text is cleared when there is no setting or its explain_text is empty.
			AbilitySetting ability_setting = AbilitySettingGetter.GetAbilitySetting(_monsterJoin.mst.ability_id);
			if(ability_setting != null && string.IsNullOrEmpty(ability_setting.explain_text) == false) {
				int rare = 0;
				if (_monsterJoin.mst != null) {
					rare = _monsterJoin.mst.rare;
				}
				string text = ability_setting.explain_text;
				// When rare is 20 or more and UtilityGame.IsAfterEvolution(rare) is false, the
				// text is wrapped in an NGUI colour tag and gets a note that it becomes usable
				// after evolution.
				if (rare >= 20) {
					if (UtilityGame.IsAfterEvolution(rare) == false) {
						text = "[C0C0C0]" + text + "(進化後に使用可能）" +"[-]";
					}
				}
				ability_detail.text = text;
			} else {
				ability_detail.text			= string.Empty;
			}
		}

		// This runs even when nothing was drawn above.
		base.UpdateParamView();
	}
}
