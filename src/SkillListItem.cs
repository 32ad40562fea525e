/*
 * A skill list entry whose awakeControll caches its explanation and title labels, found by child
 * name through getWidget; the other lifecycle overrides do nothing.
 */
using UnityEngine;

public class SkillListItem : UIControllBase {

	// UILabel.
	private UILabel Label_explanation = null;	// 説明.
	private UILabel Label_title = null;			// 説明タイトル.

	/**
	 * アウェイク関数.
	 * コントローラの初期化を行う.
	 */
	override protected void awakeControll() {
		Label_explanation = getWidget<UILabel>( "Label_explanation" );
		Label_title = getWidget<UILabel>( "Label_title" );
	}

	protected override void startControll() {
	}
	
	protected override void updateControll() {
	}

	protected override void destroyControll() {
	}
}
