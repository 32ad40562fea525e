using UnityEngine;

/// <summary>
/// キャラクターの前後交換をするためのゲージ
/// 管理クラス
/// チャージタイムを独自で管理しているのは、
/// コントローラー初期化によるリセットを防ぐため。
/// フルチャージ時に呼び出されるステータスコントローラー側の処理は、
/// 同処理が独立しており、ゲージ側の処理機能を使用しないため、
/// その処理のみ切り離すことが出来ない。
/// こちらも同じ理由で、フルチャージに達した際のコールバック
/// だけコントローラー側に行うようにしている。
/// </summary>
/// <example>
/// ゲージ本体はPrefabから生成で
/// ゲージに描画されるスプライトはゲージのオブジェクト
/// の子オブジェクトのスプライトを直接操作する方法で行う
/// </example>
public class ParameterChargeGauge : MonoBehaviour
{
	//切り替え可能状態のスプライト名
	private static readonly string change_status_ok = "change_ok";
	//切り替え不可能な状態のスプライト名
	private static readonly string change_status_ng = "change_ng";
    //ゲージスプライト
	private UISprite m_charge_gauge;
    //表示オブジェクトのスプライトコンポーネント
	private UISprite m_change_status;
    //ステータスコントローラー
    private StatusController m_StatusController;
    //チャージ時間
    private float m_charge_time;
    //処理停止用フラグ
    private bool is_stop;

    /// <summary>
    /// オブジェクトのコンポーネントインスタンス初期化
    /// </summary>
    /// <remarks>
    /// 内部でゲージの初期化も行っている
    /// </remarks>
    public void Attach(GameObject status_object,StatusController status_controller)
    {
        //ゲージオブジェクトの取得
        m_charge_gauge = gameObject.GetComponent<UISprite>();
        //表示オブジェクトの取得
        m_change_status = status_object.GetComponent<UISprite>();
        //ゲージの初期化
        InitilizeChargeGauge();

        is_stop = false;

        // The controller is stored after initialisation, which does not use it.
        m_StatusController = status_controller;
    }


    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
    /// <remarks>
    /// 内部でゲージの描画処理を呼び出している
    /// </remarks>
    private void Update()
    {
        //処理停止フラグが立っている場合はスキップ
        if (is_stop) { return; }

        //各オブジェクトのインスタンスが入っていない場合はスキップ
        if (m_charge_gauge != null)
        {
            // Charges while the time is at or below the reload time, or while the fill is below 1.
            // For example, 5 s into a 10 s reload gives fillAmount 0.5.
            ChargeInfo();
        }
    }


    /// <summary>
    /// ゲージの充電処理
    /// </summary>
    public void ChargeInfo()
    {
        //チャージ時間が、切り替えに必要なチャージ時間以下か、ゲージのfillAmountが1未満か判定する
        if (m_charge_time <= MathStatus.GetChangeReloadTime() || m_charge_gauge.fillAmount < 1)
        {
            //独自にチャージ時間を管理する
            m_charge_time += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
            //ゲージのfillAmountを算出し、描画する
            m_charge_gauge.fillAmount = m_charge_time / MathStatus.GetChangeReloadTime();
        }
        else
        {
            // The callback fires only on the switch from ng to ok, so it runs once per full
            // charge.
            if (m_change_status.spriteName.Equals(change_status_ng))
            {
                //切り替えボタンの状態変更
                m_change_status.spriteName = change_status_ok;

                //切り替え可能のコールバック
                m_StatusController.CallRearChangePossible(true);
            }
        }
    }

    /// <summary>
    /// 切り替え可能かどうか判断用メソッド
    /// </summary>
    public bool EnabldChange()
    {
        //ゲージオブジェクトが取れない場合は、falseを返す
        if (m_charge_gauge == null) { return false; }

        bool result = false;

        //fillAmountが1以上ならtrueを返す
        if(m_charge_gauge.fillAmount >= 1)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// ゲージの初期化用メソッド
    /// オブジェクトの初期化の際に呼び出されている
    /// </summary>
    public void InitilizeChargeGauge()
    {
        // Does nothing before Attach sets the gauge sprite.
        if (m_charge_gauge != null)
        {
            //チャージ時間のリセット
            m_charge_time = 0;
            //ゲージの内部処理用の変数を初期化
            m_charge_gauge.fillAmount = 0;
            //表示用スプライトの初期化
            m_change_status.spriteName = change_status_ng;
        }
    }

    /// <summary>
    /// ゲージの溜まり状態を即座にフルチャージにする
    /// 拡散バーストとフロアバーストで使用
    /// </summary>
    private void SetFullChargeGauge()
    {
        if (m_charge_gauge != null)
        {
            //チャージ時間をgauge.fillAmountが1になるような時間に設定
            m_charge_time = MathStatus.GetChangeReloadTime();
            //ゲージのfillAmountを1に設定
            m_charge_gauge.fillAmount = 1;
            //切り替えボタンの状態変更
            m_change_status.spriteName = change_status_ok;

            //切り替え可能のコールバック
            m_StatusController.CallRearChangePossible(true);
        }
    }


    /// <summary>
    /// ゲージの処理停止用メソッド
    /// ゲージをいつまでも溜めさせないために処理をストップする
    /// 拡散バースト、フロアバーストで使用
    /// </summary>
    public void StopProcess()
    {
        //処理停止フラグを立てる
        is_stop = true;

        //ゲージを初期化する
        InitilizeChargeGauge();
    }

    /// <summary>
    /// ゲージの処理続行用メソッド
    /// フルチャージに設定する
    /// 拡散バースト、フロアバーストで使用
    /// </summary>
    public void ContinueProcess()
    {
        //処理停止フラグが立っているかどうか
        if (is_stop)
        {
            //オフにする
            is_stop = false;
            // Resuming jumps straight to full charge instead of carrying on from where it stopped.
            SetFullChargeGauge();
        }
    }

    /// <summary>
    /// チャージ時間を再現するためのメソッド
    /// 拡散バーストで使用
    /// </summary>
    public void SetChargeTime(float set_time)
    {
        // Only the time is set here. The next Update recomputes fillAmount from it.
        m_charge_time = set_time;
    }

    /// <summary>
    /// チャージ時間を取得する
    /// 拡散バーストで使用
    /// </summary>
    public float GetChargeTime()
    {
        return m_charge_time;
    }
    

}
