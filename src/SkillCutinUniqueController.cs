using UnityEngine;

/// <summary>
/// 固有スキルの演出検の制御
/// </summary>
public class SkillCutinUniqueController : SystemBase<SkillCutinUniqueController>
{
	/// <summary>
	/// ステート一覧
	/// </summary>
	public enum animStates
	{
		NONE,
		IN,
	};
	
	private Animator mAnim;
	private bool mIsEnd;

	/// <summary>
	/// 終了判定 trueで終了
	/// </summary>
	public bool IsEnd {
		get { return mIsEnd; }
	}

	/// <summary>
	/// ステートのチェック
	/// </summary>
	/// <param name="StateName">ステート名</param>
	/// <returns>対象ステートの場合True</returns>
	public bool IsAnimState(string StateName)
	{
		// Only layer 0 is checked, with the state name given under "Base Layer".
		AnimatorStateInfo CurrentState = mAnim.GetCurrentAnimatorStateInfo(0);

		string AnimationTest = string.Format("Base Layer.{0}", StateName);
		if (CurrentState.IsName(AnimationTest))
			return true;

		return false;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
		//Animatorを取得
		mAnim = base.transform.GetComponent<Animator>();

		//コンポーネントがnullかどうかをチェック
		if(mAnim == null) 
		{
			Debug.LogError("Animator is NotFound -------------------");
			return;
		}
	}

	/// <summary>
	/// start
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// update
	/// </summary>
	void Update ()
	{
		// UI_layout_skill_activate@end で演出終了とする
		if (IsAnimState ("UI_layout_skill_activate@end"))
		{
			// Set once the end state is reached; stays true until CallCutin or ClearEndFlag.
			mIsEnd = true;
		}
	}

	/// <summary>
	/// カットイン起動処理
	/// </summary>
	public void CallCutin()
	{
		// The flag is cleared before the trigger so the previous end state does not count as this
		// run's end.
		ClearEndFlag ();
		mAnim.SetTrigger (animStates.IN.ToString());
	}
	
	/// <summary>
	/// 終了フラグをクリアする
	/// </summary>
	public void ClearEndFlag()
	{
		mIsEnd = false;
	}
}
