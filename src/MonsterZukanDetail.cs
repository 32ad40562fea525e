using UnityEngine;

/// <summary>
/// 図鑑モンスター詳細
/// </summary>
public class MonsterZukanDetail : MonsterDetail
{
	/// <summary>
	/// 図鑑用モンスター
	/// </summary>
	/// <value>The mst monster.</value>
	public MstMonster	mstMonster
	{
		get{return _mstMonster;}
		// Assigning a monster refreshes the labels at once through Set.
		set{_mstMonster = value;Set();}
	}

	protected LibraryControll	libControll = null;

	protected override void	awakeControll()
	{
		base.awakeControll();
	}
	
	protected override void	startControll()
	{
		base.startControll();
		// The library lookup is retried every frame until a LibraryControll is found. If none
		// exists, FindObjectOfType returns null and the lookup is tried again next frame.
		GetLibraryControll();
	}
	
	protected override void	updateControll()
	{
		base.updateControll();
		GetLibraryControll();
	}
	
	protected override void	destroyControll()
	{	
		base.destroyControll();
	}
	
	protected override void	OnBackButton()
	{
		if( libControll != null )
			libControll.SetView(true);
		OnClose();
	}
	/// <summary>
	/// ズカンのダイアログ用
	/// </summary>
	/// <param name="view"></param>
	public	void	SetView(bool view)
	{
		if( skillDialog != null )
			skillDialog.CloseDialog();
		NGUITools.SetActive(this.gameObject,view);
	}

	void OnClose()
	{
		NGUITools.SetActive(this.gameObject,false);
	}

	private void GetLibraryControll()
	{
		if( !libControll )
		{
			libControll = GameObject.FindObjectOfType<LibraryControll>();
			if( !libControll )
				return;
			libControll.libraryDetail = this;
			// The panel registers itself with the library and hides itself until the library opens
			// it.
			OnClose();
		}
	}

	private	void	Set()
	{
		//レベルイン外
		levelLabel.text = string.Format("Lv???/???");
		experience_numLabel.text = string.Format("???");
		next_levelLabel.text = string.Format("???");
		HP_numLabel.text = string.Format("???");
		//---
		if( mstMonster != null )
		{
			chara_nameLabel.text = string.Format("{0}",mstMonster.name);
			attack_numLabel.text = string.Format("{0}",mstMonster.attack);
			defense_numLabel.text = string.Format("{0}",mstMonster.defence);
			cost_numLabel.text = string.Format("{0}",mstMonster.cost);
		}
		
		if( uiCardControll != null )
			uiCardControll.mstMonster = _mstMonster;

	}

}
