/*
 * Shows the detail panel for one monster. awakeControll binds buttons and labels by widget name.
 * SetMstMonster or SetTrnMonster stores the monster, calls the overridable SetParam to fill
 * labels, updates the card icon, closes the skill dialog and queues a 3D model rebuild. The queue
 * waits for isReadyModel, and then _CharaModelSetting drops the old model and starts
 * CharaModelLoad. That coroutine loads the model from an asset bundle and hands it to
 * SetCharactorModel, which parents it, raises the camera and turns the model. The card icon
 * replaces the "card_01" placeholder, either through CreateIcon or when Attach_CardPrefab delivers
 * a prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// モンスターの詳細画面
/// </summary>
public class MonsterDetail : IMultiInfoPanel
{
	/// <summary>
	/// This is kept so that InitCardControll can build the icon later.
	/// </summary>
	private	Object	prefabCard = null;			//カードのプレハブ
	private	Object	prefabSkillWin = null;		//SPとスキルのプレハブ

	/// <summary>
	/// The first SP or ability press creates this dialog, and both buttons share it.
	/// </summary>
	protected	SkillDialog	skillDialog = null;			//SPとスキルのウインドウ
	protected	UIEventTrigger sp_btnMessage = null;
	protected	UIEventTrigger ability_btnMessage = null;
	
	protected	UILabel		levelLabel = null;			//レベル
	protected	UILabel		chara_nameLabel = null;		//キャラ
	protected	UILabel		attack_numLabel = null;		//攻撃
	protected	UILabel		defense_numLabel = null;	//防御
	protected	UILabel		experience_numLabel = null;	//経験値
	protected	UILabel		next_levelLabel = null;		//次レベル
	protected	UILabel		cost_numLabel = null;		//コスト
	protected	UILabel		HP_numLabel = null;			//HP
	protected	UILabel		job_categoryLabel = null;	//入手難易度
	/// <summary>
	/// There are four rebirth slots. SetMaxLimitbreakCount shows or hides them, and
	/// SetLimitbreakCount switches each sprite on or off.
	/// </summary>
	protected	UISprite	rebirth_01 = null; 			//転生
	protected	UISprite	rebirth_02 = null; 			//転生
	protected	UISprite	rebirth_03 = null; 			//転生
	protected	UISprite	rebirth_04 = null; 			//転生
	protected	UICardControll	uiCardControll = null;		//カードアイコン

	protected	MstMonster	_mstMonster = null;	//選択されたモンスター
	protected	TrnMonster	_trnMonster = null;	//選択されたモンスター

	protected	GameObject	charaModel = null;	//キャラモデル
	protected	CharaRotate	charaRotate = null;	//回転コンポーネント
	protected	Camera		charaCamera = null;	//カメラコンポーネント
	protected	bool		charaload = false;

	/// <summary>
	/// The common defines are fetched again on every access.
	/// </summary>
	protected MstDefines mstDefines
	{
		get{ return MstDefinesGetter.GetCommon();}
	}
	/// <summary>
	/// Each read searches whichever of the Layer3D camera and the CharaRotate is still missing. The
	/// model is ready only when both exist, and the model queue waits on this.
	/// </summary>
	protected bool	isReadyModel
	{
		get
		{
			if( charaCamera == null )
			{
				charaCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Layer3D"));
			}
			if( charaRotate == null )
			{
				charaRotate = gameObject.GetComponentInChildren<CharaRotate>();
			}
			return charaCamera != null && charaRotate != null;
		}
	}

	/// <summary>
	/// 各パラメータ表示用独自
	/// </summary>
	protected	virtual void SetParam()
	{
	}

	/// <summary>
	/// 戻る
	/// </summary>
	protected	virtual void OnBackButton()
	{
		if( skillDialog != null )
			skillDialog.CloseDialog();
	}

	/// <summary>
	/// SPボタン
	/// </summary>
	protected	virtual void OnSkillButton()
	{
		// The SP and ability handlers both open the same dialog. CreateDialog can return null, so
		// opening is guarded.
		if( skillDialog == null )
			skillDialog = SkillDialog.CreateDialog(transform,prefabSkillWin);			
		if( skillDialog != null )
		{
			skillDialog.OpenDialog();
		}
	}

	/// <summary>
	/// 特性ボタン
	/// </summary>
	protected	virtual void OnAbilityButton()
	{
		if( skillDialog == null )
			skillDialog = SkillDialog.CreateDialog(transform,prefabSkillWin);			
		if( skillDialog != null )
		{
			skillDialog.OpenDialog();
		}
	}

	/// <summary>
	/// モデルの見え方
	/// </summary>
	public void	SetCharactorVisibility(bool view)
	{
		// This only toggles the camera, so it has no effect until isReadyModel has found one.
		if( charaCamera )
			charaCamera.enabled = view;
	}

	/// <summary>
	/// SPダイアログ用の参照
	/// </summary>
	/// <param name="prefab"></param>
	public void	SetPrefabSkillWin(Object prefab)
	{
		prefabSkillWin = prefab;
	}

	/// <summary>
	/// カードの作成
	/// </summary>
	/// <param name="prefab"></param>
	public new void CreateIcon(Object prefab)
	{
		// The prefab is stored even when an icon already exists, and the icon itself is built only
		// once.
		prefabCard = prefab;
		if( uiCardControll == null && prefab != null )
		{
			Transform	cardTransform = findObject<Transform>("card_01");
			GameObject	work = Object.Instantiate(prefab) as GameObject;
			// The new card takes the placeholder's parent and local transform, and then the
			// placeholder is destroyed, so "card_01" cannot be found again afterwards.
			SetParent(work,cardTransform.parent.gameObject);
			uiCardControll = work.AddComponent<UICardControll>();
			if(uiCardControll)
			{
				Transform	transform = uiCardControll.transform;
				transform.localPosition = cardTransform.localPosition;
				transform.localRotation = cardTransform.localRotation;
				transform.localScale = cardTransform.localScale;
				Object.Destroy(cardTransform.gameObject);
			}
		}
	}

	/// <summary>
	/// マスターモンスターの設定
	/// </summary>
	/// <param name="mstMonster"></param>
	public	void	SetMstMonster(MstMonster mstMonster)
	{
		// SetParam runs after the field is set, so overrides read the new monster.
		_mstMonster = mstMonster;
		SetParam();

		if( uiCardControll != null )
			uiCardControll.mstMonster = mstMonster;

		if( skillDialog != null )
			skillDialog.CloseDialog();

		//モデル作成リクエスト
		CharaModelSetting();
	}

	/// <summary>
	/// モンスターの設定
	/// </summary>
	/// <param name="trnMonster"></param>
	public	void	SetTrnMonster(TrnMonster trnMonster)
	{
		_trnMonster = trnMonster;
		if( _trnMonster != null )
		{
			// The master entry is looked up by the inventoryId string. When trnMonster is null,
			// _mstMonster keeps its previous value.
			_mstMonster = ISettingGetter<JsonData,MstMonster>.table(_trnMonster.inventoryId.ToString());
		}

		//各パラメータ表示用独自
		SetParam();

		if( uiCardControll != null )
			uiCardControll.trnMonster = _trnMonster;

		//SPダイアログクローズ
		if( skillDialog != null )
			skillDialog.CloseDialog();

		//モデル作成リクエスト
		CharaModelSetting();
	}

	/// <summary>
	/// カードアイコンの初期化
	/// </summary>
	protected void	InitCardControll()
	{
		if( prefabCard )
		{
			CreateIcon(prefabCard);
			// This reapplies the current master, which also queues a model request.
			SetMstMonster(_mstMonster);
		}
	}

	/// <summary>
	/// 転生回数の表示数
	/// </summary>
	/// <param name="max"></param>
	protected void	SetMaxLimitbreakCount(int max)
	{
		// A max of 2 shows slots 01 and 02 and hides 03 and 04. A value of zero or less hides all
		// four.
		if( rebirth_01 != null )
			NGUITools.SetActive(rebirth_01.gameObject, (1 <= max));
		if( rebirth_02 != null )
			NGUITools.SetActive(rebirth_02.gameObject, (2 <= max));
		if( rebirth_03 != null )
			NGUITools.SetActive(rebirth_03.gameObject, (3 <= max));
		if( rebirth_04 != null )
			NGUITools.SetActive(rebirth_04.gameObject, (4 <= max));
	}
	/// <summary>
	/// 転生回数の表示数
	/// </summary>
	/// <param name="count"></param>
	protected void	SetLimitbreakCount(int count)
	{
		// A count of 1 lights slot 01 and leaves the rest off. A value of zero or less turns all
		// four off.
		if( rebirth_01 != null )
			rebirth_01.spriteName = (1 > count) ? "icon_rebirth_off" : "icon_rebirth_on";
		if( rebirth_02 != null )
			rebirth_02.spriteName = (2 > count) ? "icon_rebirth_off" : "icon_rebirth_on";
		if( rebirth_03 != null )
			rebirth_03.spriteName = (3 > count) ? "icon_rebirth_off" : "icon_rebirth_on";
		if( rebirth_04 != null )
			rebirth_04.spriteName = (4 > count) ? "icon_rebirth_off" : "icon_rebirth_on";
	}

	/// <summary>
	/// キャラモデル作成リクエスト
	/// </summary>
	protected void	CharaModelSetting()
	{
		charaload = false;
		// The key contains this object's hash, so each panel has its own queue entry. The action
		// runs once isReadyModel is true.
		QueboxCollection.createQueboxAndAddQue("MonsterDetail.CharaModelSetting."+gameObject.GetHashCode(),()=>{return isReadyModel;},()=>{_CharaModelSetting();});
	}
	private void	_CharaModelSetting()
	{
		// charaload is set after a pass and reset by each model request, so a monster change
		// replaces the model here.
		if( charaRotate != null 
		    && charaCamera != null
		    && charaload == false
		    )
		{
			if( charaModel != null )
			{
				Destroy(charaModel);
				charaModel = null;
			}
			//---
			if( _mstMonster != null )
			{
				// The monster is passed in now, so the coroutine loads this monster even if
				// _mstMonster changes while it waits.
				StartCoroutine("CharaModelLoad",_mstMonster);
			}
			// This is set even when no monster is assigned.
			charaload = true;
		}
	}

	/// <summary>
	/// キャラモデル取得
	/// </summary>
	protected IEnumerator CharaModelLoad(MstMonster mst)
	{
		if( mst != null )
		{
			//---
			FactoryAssetFromAssetBundle<GameObject>	loader = new FactoryAssetFromAssetBundle<GameObject>();
			(LocationEntityBase<BackGroundFrame>.getInstance() as BackGroundFrame).StartCoroutine(loader.loadAsync(mst.bundle,mst.image,true));

			//---
			for(TryLoop loop = new TryLoop().setMethod(()=>{return loader.isLoaded == false;});loop.Next();)
				yield return new WaitForEndOfFrame();
			//---
			SetCharactorModel((GameObject)loader.LoadAsyncResult);
		}
	}

	/// <summary>
	/// モデルを設定
	/// </summary>
	/// <param name="gobj"></param>
	protected void	SetCharactorModel(GameObject gobj)
	{
		charaModel = gobj;
		// A null load leaves charaModel null and does nothing else.
		if( charaModel )
		{															//キャラクターを親に登録
			charaModel.transform.parent = transform;
			//高さの設定を行います
			Vector3	cameraPos = charaCamera.transform.position;
			// The camera's world y is raised by the joint's world y, so a camera at 1 with the
			// joint at 0.8 ends at 1.8. The amount adds to the camera's current height each time a
			// model is set.
			cameraPos.y = cameraPos.y + charaModel.transform.Find("Y_null/X_j1").position.y;
			charaCamera.transform.position = cameraPos;
			
			if( charaRotate )
			{
				charaRotate.viewcharacter = charaModel;
				//全身モデルの回転部分
				charaModel.transform.Rotate(Vector3.down, 180);
			}
			//--- 鑑賞画面
			_mstMonster.SetDetailPause(charaModel);
		}
		
	}

	/// <summary>
	/// カードプレハブの受け取り
	/// </summary>
	/// <param name="arg"></param>
	protected void	Attach_CardPrefab(VALVORIASendMessageTelegram arg)
	{
		// The telegram delivers the card prefab, and the icon is built only if none exists yet.
		prefabCard = arg.gameObject;
		if( prefabCard && uiCardControll == null )
		{
			InitCardControll();
		}
	}

	
	protected override void awakeControll ()
	{
		//Button
		Transform	tr;
		tr = getWidgetTransform<UIWidget>("UI_back_btn_01");
		// Each button is hooked only if its widget is found, and its handler is called by name.
		if( tr )
		{
			AddEventTrigger(tr.gameObject,this,"OnBackButton","onClick");
		}
		tr = getWidgetTransform<UIWidget>("sp_btn");
		if( tr )
		{
			sp_btnMessage = AddEventTrigger(tr.gameObject,this,"OnSkillButton","onClick");
		}
		tr = getWidgetTransform<UIWidget>("ability_btn");
		if( tr )
		{
			ability_btnMessage = AddEventTrigger(tr.gameObject,this,"OnAbilityButton","onClick");
		}

		//Label
		levelLabel = getWidget<UILabel>("level");
		chara_nameLabel = getWidget<UILabel>("chara_name");
		attack_numLabel = getWidget<UILabel>("attack_num");
		defense_numLabel = getWidget<UILabel>("defense_num");
		experience_numLabel = getWidget<UILabel>("experience_num");
		next_levelLabel = getWidget<UILabel>("next_level");
		cost_numLabel = getWidget<UILabel>("cost_num");
		HP_numLabel = getWidget<UILabel>("HP_num");
		job_categoryLabel = getWidget<UILabel>("job_category");
		rebirth_01 = getWidget<UISprite>("rebirth_01");
		rebirth_02 = getWidget<UISprite>("rebirth_02");
		rebirth_03 = getWidget<UISprite>("rebirth_03");
		rebirth_04 = getWidget<UISprite>("rebirth_04");

		// The character detail part is created under this object, and the model flag is reset so
		// that the next request loads a model.
		LoaderAttatch.CreateAutoComponentObjectFromIndex(this.gameObject,"Parts/CharacterDetail","gacha");
		charaload = false;
	}

	protected override void startControll ()
	{
	}
	
	protected override void updateControll ()
	{
	}
	
	protected override void destroyControll()
	{
	}
}
