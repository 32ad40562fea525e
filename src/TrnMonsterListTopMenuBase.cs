/*
 * Runs the fixed top menu of the training screens: a section title plus back, home, sort and
 * filter buttons. Awake looks up each widget by name and wires only the ones present, so a layout
 * may omit any of them. The back, sort and filter buttons do no work themselves; they forward to a
 * target and method or to delegates that the owning screen registers.
 */
using UnityEngine;
using System;

using SpecialEventClasses;
using ECC_ControllBase;

//------------------------------------------------------------ 
/// <summary>
/// トレーニング画面で共通のトップメニューベース基底クラス([Tab牧]選択ウィンドウ同様に一番上に固定で表示されるメニューのプログラム)
/// </summary>	
public class TrnMonsterListTopMenuBase : UIControllBase
{
	private UIButton sortBtn;
	private UIButton filterBtn;
	private UIButton backBtn;
	private UIButton homeBtn;

	private Transform _transform;

	private UILabel Label_section;

	private Color Label_up_def_color;

	private GameObject backbuttonTarget;
	private string backbuttonMethod;

	private System.Action onSortDialog;
	private System.Action onFilterDialog;
	
	
	//------------------------------------------------------------ 
	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}
	
	//------------------------------------------------------------ 
	public void SetBackButtonMethod(GameObject target, string clickmethod)
	{
		// Stored for OnBackButton, which sends the method name by SendMessage to this target.
		backbuttonTarget = target;
		backbuttonMethod = clickmethod;
	}
	
	public void SetSortAndFilterDialogMethod(
		System.Action openSortDialog
		, System.Action openFilterDialog)
	{
		this.onSortDialog = openSortDialog;
		this.onFilterDialog = openFilterDialog;
	}
	
	
	public void SetTitle(string title)
	{
		// Without the label the title is ignored.
		if(this.Label_section != null)
		{
			this.Label_section.text = title;
		}
	}
	
	//------------------------------------------------------------ 
	void	OnBackButton()
	{
		// Does nothing until both are set, or once the target object has been destroyed.
		if( backbuttonTarget && !String.IsNullOrEmpty(backbuttonMethod) )
		{
			backbuttonTarget.SendMessage( backbuttonMethod );
		}
	}
	
	//------------------------------------------------------------ 
	private void OnSortButton()
	{
		// With no delegate registered the sort and filter buttons do nothing.
		if (this.onSortDialog != null)
		{
			this.onSortDialog();
		}
	}
	
	private void OnFilterButton()
	{
		if (this.onFilterDialog != null)
		{
			this.onFilterDialog();
		}
	}

	//------------------------------------------------------------ 
	protected override void awakeControll()
	{
		_transform = transform;

		
		this.Label_section = this.getWidget<UILabel>("Label_section");
		backBtn = this.getWidgetContainer<UIButton>("btn_back");
		if( null != backBtn )
		{
			AddEventTrigger(backBtn.gameObject, this, "OnBackButton", "onClick");
			backBtn.isEnabled = true;
		}
		
		homeBtn = this.getWidgetContainer<UIButton>("btn_home");
		if( null != homeBtn )
		{
			// The home button gets its own APEvent_Lobby component, which handles OnSelect_Home.
			APEvent_Lobby homeBtnEvent = this.homeBtn.gameObject.AddComponent<APEvent_Lobby>();
			AddEventTrigger(homeBtn.gameObject, homeBtnEvent, "OnSelect_Home", "onClick");
		}
				
		// UI_btn_01 is taken as the sort button and UI_btn_02 as the filter button.
		this.sortBtn = this.getWidgetContainer<UIButton>("UI_btn_01");
		if (this.sortBtn != null)
		{
			AddEventTrigger(sortBtn.gameObject, this, "OnSortButton", "onClick");
		}
		
		this.filterBtn = this.getWidgetContainer<UIButton>("UI_btn_02");
		if (this.filterBtn != null)
		{
			AddEventTrigger(this.filterBtn.gameObject, this, "OnFilterButton", "onClick");
		}
		
		


	}
	
	//------------------------------------------------------------ 
	protected override void startControll()
	{

	}
	
	//------------------------------------------------------------ 
	protected override void updateControll()
	{
	}
	
}
