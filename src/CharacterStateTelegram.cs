using UnityEngine;

/// <summary>
/// キャラクターアクション
/// </summary>
[System.Serializable]
public class CharacterStateTelegram
{
	public enum State{
		None, //ステート系の処理（演出）が一切ない
		Attack, //攻撃宣言
		AttackMotionPlay, //攻撃モーション
		AttackImpact, //攻撃の衝撃
		Damange ,//ダメージを受ける
		Death, //死亡
		Wall, //遠くの敵にたどり着けない時
		Wait, //待機
	}

	/// <summary>
	/// SerializeField lets Unity save this private field. A new telegram starts as None, so isReady
	/// is true.
	/// </summary>
	[SerializeField]private State _state = State.None;
	/// <summary>
	/// True only while the state is None.
	/// </summary>
	public bool isReady{ get{return false || _state == State.None; }}
	public State state {
		get {
			return _state;
		}
		set {
			_state = value;
		}
	}
}
