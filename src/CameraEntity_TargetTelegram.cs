/*
 * Collects target GameObjects by tgt slot, together with an order name and flags, then hands the
 * whole telegram to CameraController's queue. Every Set overload fills slots, sets order and ends
 * in Execute. The character overloads put the actor in p1, its m_target_object in p2 and the field
 * in world. The array overload fills slots from p1 upward. A slot keeps its first object, so a
 * reused telegram keeps earlier targets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// カメラ操作用のTelegram
/// </summary>
public class CameraEntity_TargetTelegram
{
	/// <summary>
	/// カメラのターゲットになるPNumberIndex
	/// </summary>
    public const int pnumber_index = 3;
	/// <summary>
	/// アニメーション操作の種類をコマンド的に発信
	/// </summary>
	public string order;
	/// <summary>
	/// 画面処理終了時に動的オブジェクトを削除するフラグ
	/// </summary>
	public bool clear = true;
	/// <summary>
	/// 割り込み処理する場合は true にする
	/// </summary>
	public bool addFirst = false;
	/// <summary>
	/// 終了時処理のコールバック
	/// </summary>
	public System.Action callback = () => { };

	/// <summary>
	/// カメラのターゲットってやつの列挙
	/// </summary>
	public enum tgt{
		none,
		world, // 世界
		transition,//変形MainCameraCenter
		p1,//行動起点
		p2,//行動終点
		p3,
		p4,
		p5,
		p6,
		p7,
		p8p,
		p9,
		p10
	}
	/// <summary>
	/// 演出用オプションオブジェクトの列挙
	/// </summary>
	public Dictionary<tgt,GameObject> List = new Dictionary<tgt, GameObject>();
	public CameraEntity_TargetTelegram SetCallback(System.Action act){ callback = act; return this;}
	/// <summary>
	/// ポジションオブジェクトを設定する
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="item">Item.</param>
	public CameraEntity_TargetTelegram setTargetIndexObject(tgt target,GameObject item){
		// Duplicate keys are ignored rather than replaced, so the first object set for a slot
		// stays.
		if(List.ContainsKey(target) == false){
			List.Add(target,item);
		} 
		return this;
	}

	/// <summary>
	/// アタッカーと選択したタイプを渡す
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="type">オーダーの種類（attack or support）</param>
	/// <param name="default_type">もしデータが存在しなかった場合のフォールバック変数</param>
	public void Set (CharacterCore target , string type
	                 , CameraEntity_Default.CameraOrder default_type)
	{
        // Enemy characters get the enemy_ prefix. For example, type "magic" becomes "attack_magic"
        // for others and "enemy_attack_magic" for enemies, and if no camera setting has that name,
        // the default_type name is used instead.
        string attack = !ObjectEnemy.IsMatchType(target.gameObject) ? "attack_{0}" : "enemy_attack_{0}";
        string request = string.Format(attack, type.ToString());//"attack_{0}"
		request = (CameraController.getCameraSetting (request) == null) ? default_type.ToString () : request;
		Set (target, request);
	}
	/// <param name="target">attackerのCharacterCore</param>
	/// <param name="name">プリセット名称</param>
	public void Set (CharacterCore target , string name)
	{
		setTargetIndexObject(tgt.p1,target.gameObject);
		setTargetIndexObject(tgt.p2,target.m_target_object);
		setTargetIndexObject(tgt.world, (FieldInterface.getInstance() != null) ? FieldInterface.getInstance().gameObject : null);
		// A null name falls back to the character's camera_attack setting.
		order = name ?? target.character_setting.camera_attack;
		Execute(this);
	}

    public void Set(string name, GameObject target = null,bool _clear = true, bool _addFirst = false)
    {
        Set(name, new[] { target }, _clear, _addFirst);
    }

    public void Set(string name, GameObject[] targets = null ,bool _clear = true, bool _addFirst = false)
    {
        for(int i = 0;targets != null && i < targets.Length;i++){
            // The slot index starts at 3, which is p1, so two targets fill p1 and p2.
            setTargetIndexObject((tgt)(3 + i), targets[i]);
        }
        setTargetIndexObject(tgt.world, (FieldInterface.getInstance() != null) ? FieldInterface.getInstance().gameObject : null);
        order = name;
        clear = _clear;
        addFirst = _addFirst;
        Execute(this);
    }

    /// <summary>
    /// 発射する
    /// </summary>
    /// <param name="teleg">Teleg.</param>
    void Execute(CameraEntity_TargetTelegram teleg){
		// The telegram is queued on the controller rather than run here.
		CameraController.AddSomeQueStack(teleg);
	}
}
