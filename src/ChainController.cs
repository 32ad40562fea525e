/*
 * Keeps the storm combo count for the battle HUD. AddChain raises the count, writes it to the
 * label, sets the IN animator bool on the first hit or CHANGE otherwise, pushes the clear deadline
 * to game time plus COMBO_CLEAR_TIME, reports the count to the challenge quest data, clamps it and
 * records the maximum. ClearChain zeroes the count, bonus and deadline and plays OUT. Awake
 * resolves the label and panel, and Start resets the state.
 */
using System;

using UnityEngine;

public class ChainController : SystemBase<ChainController> {
	public enum animStates
	{
		NONE = 0,
		IN,
		OUT,
		CHANGE,
		BONUS1,
		BONUS2,
		BONUS1S,//スキル発動中ストームコンボ（入）
		MSG1,
		MSG2,
		MSG3,
		MSG4,
		MSG5,
	}

	/**
	 * 変数宣言
	 */
	//現在のコンボ数
	private int m_chain_count;
	/// <summary>
	/// Both values are read from the common math status when the component is constructed and do
	/// not change afterwards.
	/// </summary>
	public readonly int TYPE_BONUS = LoadJsons_MathStatussetting.GetCommonMathStatus().combo_type_bonus;
	public readonly float COMBO_CLEAR_TIME = LoadJsons_MathStatussetting.GetCommonMathStatus().combo_clear_time;
	private float m_skill_bonus;	//ストームコンボ間のボーナス+ストームコンボ発動時にボーナス（スキルの加算分）をもたせる変数
	private bool m_is_disp;		//ストームコンボ表示フラグ

	static readonly string storm_object_name = "Anchor_RB/chain/Label_chain";
	private UILabel m_storm_label = null;			//ストームコンボ数とか表示するNGUIのラベル
	private UILabel m_first_bonus_label = null;		//スキル発動中ストームコンボ発動時（入）に+1を表示するラベル
	private UILabel m_second_bonus_label = null;	//スキル発動中ストームコンボ発動時（入）にボーナス値を表示するラベル
	
	UIPanel mPanel;
	
	float m_chain_clear_time;

	// コンボ数の最大値を記録しておく。
	int m_max_chain_count;
	
	/// <summary>
	/// Game time at which the combo should end; 0 while no combo is running.
	/// </summary>
	public float ChainClearTime
	{
		get
		{
			return m_chain_clear_time;
		}
	}
	
	/*
	@brief	コンボ最大数の参照
	*/
	public int MaxChainCount
	{
		get
		{
			return m_max_chain_count;
		}
		set
		{
			m_max_chain_count = value;
		}
	}	

	//----- BaseLayer
	public static readonly string BaseLayer = "Base Layer";
	//通常待機状態
	public static readonly string BaseState = "skill_special@off";

	public static readonly string SkillLayer = "Skill";
	public static readonly string SkillState = "skill_skill@off";

	//AnchorRBの配下にあるanim
	[SerializeField]private Animator _animator = null;

	/*
	@brief	Animatorの参照
	*/
	Animator animator
	{
		get
		{
			// Falls back to the first Animator among the children when none is assigned in the
			// inspector.
			if(_animator == null)
			{
				_animator = GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	//-------------------------
	//Skill Type
	//-------------------------
	public animStates skill;


	//=============================================================
	//Unity::Awake
	void Awake()
	{
		if(m_storm_label == null)
		{
			// The label is found by its path below this object's transform.
			m_storm_label = transform.FindChild(storm_object_name).GetComponent<UILabel>();
		}

		mPanel = transform.GetComponent<UIPanel> ();
	}

	//=============================================================
	//Unity::Start
	void Start()
	{
		m_is_disp = false;
		m_chain_count = 0;
		m_skill_bonus = 0.0f;
		m_chain_clear_time = 0.0f;
		m_max_chain_count = 0;
	}

	//=============================================================
	//メソッド定義

	/*
	 * コンボ数を増やす
	 */
	public void AddChain(int add = 1 , bool isBonus = false)
	{
		//ボーナスがあれば加算
		m_chain_count += add;
		
		// The label and the challenge data get the count before the clamp below; e.g. at the
		// maximum with add 1 they receive max+1 while the stored count returns to the maximum.
		m_storm_label.text = m_chain_count.ToString();
		
		//コンボ数に応じたメソッドを呼ぶ
		if(m_chain_count == 1)
		{
			// IN plays only when the count reaches exactly 1; starting from 0 with add 2 plays
			// CHANGE instead.
			CallIn();
		}
		else
		{
			CallChange();
		}
		
		//ボーナスあり？
		if(isBonus)
		{
			// With isBonus the bonus animation plays alongside the IN or CHANGE one.
			CallBonus1(add);
		}
		
		//時刻セット
		m_chain_clear_time = TimeController.Instance.GameTime + COMBO_CLEAR_TIME;
		
		//ChallengeQuest（クエストチャレンジ）のdataにストームコンボ数を登録する
		LocationEntityBase<Quest>.getInstance().ChallengeQuestData.max_storm(m_chain_count);
		
		//最大コンボ数を越えないよう抑制
		if(m_chain_count > BattleDefine._max_chain_count)
		{
			m_chain_count = BattleDefine._max_chain_count; 
		}

		// 最大値が切り替わる時に値を記録する。
		if( m_max_chain_count < m_chain_count ){
			// The maximum is taken after the clamp, so it never exceeds
			// BattleDefine._max_chain_count.
			m_max_chain_count = m_chain_count;
		}
	}
	
	/*
	 * コンボ数をリセット
	 */
	public void ClearChain()
	{
		m_is_disp = false;

		//コンボが0になった時にコンボ中の処理が動かないように対策
		if(m_chain_count > 0 || m_skill_bonus > 0.0f || m_chain_clear_time > 0.0f)
		{
			// Reset and OUT happen only if some combo state is nonzero, so repeated clears do not
			// replay the OUT animation.
			m_chain_count = 0;
			m_skill_bonus = 0.0f;

			m_chain_clear_time = 0.0f;

			CallOut();
		}
	}

	/*
	 * 現在のコンボ数を返す : ChallengeQuestへの登録などに利用する
	 */
	public int GetNowChainCount()
	{
		return m_chain_count;
	}

	/*
	 * スキルボーナスをセットする
	 */
	public void SetSkillBonus(float bonus_point)
	{
		m_skill_bonus = bonus_point;
	}

	/*
	 * コンボ数のセット
	 */
	public void SetNowChainCount(int num)
	{
		// Sets the count alone; the label, animations, deadline and maximum are left unchanged.
		m_chain_count = num;
	}

	
	//--------------------------------------------------
	//call anim: in
	//--------------------------------------------------
	public void CallIn()
	{
		// Animator parameters are named after the enum members, e.g. "IN".
		animator.SetBool( animStates.IN.ToString(), true );
	}
	//--------------------------------------------------
	//call anim: change
	//--------------------------------------------------
	public void CallChange()
	{
		animator.SetBool( animStates.CHANGE.ToString(), true );
	}
	//--------------------------------------------------
	//call anim: out
	//--------------------------------------------------
	public void CallOut()
	{
		animator.SetBool( animStates.OUT.ToString(), true );
	}
	
	//--------------------------------------------------
	//call bonus
	//--------------------------------------------------
	public void CallBonus1(int bonus)
	{
		animator.SetBool( animStates.BONUS1.ToString(), true );
	}

	//--------------------------------------------------
	//
	//上の自動攻撃ストームコンボ数字の隣で倍率表示してるやつ
	//
	//--------------------------------------------------
	public void CallBonus2(float bonus)
	{
		if(m_second_bonus_label != null)
		{
			// The label text is updated only when the label is assigned; the animation plays
			// either way.
			m_second_bonus_label.text = bonus.ToString();
		}
		
		animator.SetBool( animStates.BONUS2.ToString(), true );
	}

	//--------------------------------------------------
	//スキル中ストームコンボ
	//--------------------------------------------------
	public void CallSkillBonus1(float bonus)
	{
		if(m_first_bonus_label != null)
		{
			m_first_bonus_label.text = bonus.ToString();
		}
		
		animator.SetBool( animStates.BONUS1S.ToString(), true );
	}


	//--------------------------------------------------
	//ストームコンボの表示切替
	//--------------------------------------------------
	public void DispStormCombo(bool isDisp)
	{
		if(isDisp)
		{
			// Shows or hides the combo display through the panel alpha; nothing is deactivated.
			this.mPanel.alpha = 1.0f;
		}
		else
		{
			this.mPanel.alpha = 0.0f;
		}
	}
	
}
