/*
 * Tracks a storm gauge that fills toward a maximum and turns each full bar into stock, up to a
 * stock limit. Skills spend that stock. AddGauge and StockCountUp raise the values and UseStock
 * lowers them. UpdateDispStorm and CheckNonActiveStormSkillState read the stock together with the
 * player character's state: the first decides whether the storm button is enabled, and the second
 * chooses a navigation message. Limits come from the common math status settings. Awake must
 * succeed in caching the UI under offset_storm before any display update runs.
 */
using Elements.UI;
using UnityEngine;
using ChainManager;

public class StormGaugeController : SystemBase<StormGaugeController> {
    /// <summary>
    /// Progress within the current bar; AddGauge folds overflow into stock, so it stays within 0 to
    /// STORM_GAUGE_MAX when additions are positive.
    /// </summary>
    int mStormGauge = 0;
    /// <summary>
    /// Stock count, kept within 0 to STORM_GAUGE_STOCK_MAX by StockCountUp and UseStock.
    /// </summary>
    int mStormGaugeStock = 0;
    public int StormGauge { 
        get { 
            return this.mStormGauge;
        }
    }
    public int StormGaugeStock { 
        get { 
            return this.mStormGaugeStock;
        }
    }

    /// <summary>
    /// Read once when the instance is created, so changes to the settings afterwards are not picked
    /// up.
    /// </summary>
    public readonly int STORM_GAUGE_MAX             = LoadJsons_MathStatussetting.GetCommonMathStatus().storm_gauge_max;
    public readonly int STORM_GAUGE_STOCK_MAX       = LoadJsons_MathStatussetting.GetCommonMathStatus().storm_gauge_stock_max;
    public readonly int ENEMY_DEATH_BONUS = LoadJsons_MathStatussetting.GetCommonMathStatus().storm_gauge_enemy_death_bonus;
    public readonly int TYPE_BONUS = LoadJsons_MathStatussetting.GetCommonMathStatus().storm_gauge_type_bonus;
    private UISprite mGaugeStormWaitSprite;
    private UILabel mGaugeStormWaitLabel;
    private UISprite mGaugeStormSprite;
    private UILabel mGaugeStormLabel;
    private GameObject mStormObject;

    [SerializeField]
    Animator _animator;
    /// <summary>
    /// Falls back to the first child Animator when none was assigned in the inspector, and caches
    /// it.
    /// </summary>
    private Animator animator {
        get {
            if(_animator == null) {
                _animator = GetComponentInChildren<Animator>();
            }
            return _animator;
        }
    }

    /// <summary>
    /// STORM is written as a bool and COUNT as a trigger, by name.
    /// </summary>
    public enum animStates {
        NONE = 0,
        STORM,
        COUNT,
    };

    void Awake()
    {
        // On any failed lookup Awake logs and returns at once, leaving the later fields unset and
        // the display not zeroed.
        this.mGaugeStormWaitSprite = this.gameObject.transform.Find("offset_storm/btn_storm_wait/gauge_storm").GetComponent<UISprite>();
        if (this.mGaugeStormWaitSprite == null)
        {
            Debug.LogError("offset_storm/btn_storm_wait/gauge_storm is NotFound -------------------");
            return;
        }
        this.mGaugeStormWaitLabel = this.gameObject.transform.Find("offset_storm/btn_storm_wait/Label_storm").GetComponent<UILabel>();
        if (this.mGaugeStormWaitLabel == null)
        {
            Debug.LogError("offset_storm/btn_storm_wait/Label_storm is NotFound -------------------");
            return;
        }
        this.mGaugeStormSprite = this.gameObject.transform.Find("offset_storm/btn_storm/gauge_storm").GetComponent<UISprite>();
        if (this.mGaugeStormSprite == null)
        {
            Debug.LogError("offset_storm/btn_storm/gauge_storm is NotFound -------------------");
            return;
        }
        this.mGaugeStormLabel = this.gameObject.transform.Find("offset_storm/btn_storm/Label_storm").GetComponent<UILabel>();
        if (this.mGaugeStormLabel == null)
        {
            Debug.LogError("offset_storm/btn_storm/Label_storm is NotFound -------------------");
            return;
        }

        this.mStormObject = this.gameObject.transform.Find("offset_storm").gameObject;
        if (this.mStormObject == null)
        {
            Debug.LogError("offset_storm is NotFound -------------------");
            return;
        }

        // The wait button and the active button always receive the same fill and the same label.
        this.mGaugeStormWaitSprite.fillAmount = 0f;
        this.mGaugeStormSprite.fillAmount = 0f;

        this.mGaugeStormWaitLabel.text = string.Format("{0}", 0);
        this.mGaugeStormLabel.text = string.Format("{0}", 0);
    }

    // ゲージ追加 基本的に１、必殺技発動時にマイナス
    public void AddGauge(int add = 1)
    {
        // チュートリアル最初のボス戦闘開始前はゲージ増加しない
        if (APEvent_PlayerGuide.isTutorialStage() && !APEvent_PlayerGuide.isTutorialBossStage())
        {
            return;
        }
        // ストーム値を増加
        this.mStormGauge += add;
        
        // ストームゲージが最大に達した時
        if(this.mStormGauge >= this.STORM_GAUGE_MAX) {
            // ストック数が最大値に達している場合は増やずゲージを最大値に戻す
            if (this.mStormGaugeStock == this.STORM_GAUGE_STOCK_MAX)
            {
                // At full stock the overflow is discarded and the bar is held full.
                this.mStormGauge = this.STORM_GAUGE_MAX;
            }
            // ストック数が最大値に達していない場合はストック数を増やす
            else
            {
                // Example with a maximum of 100: a gauge of 90 plus 230 gives 320, so 3 stocks are
                // added, clamped by StockCountUp, and the gauge keeps the remaining 20.
                int addNum = this.mStormGauge / this.STORM_GAUGE_MAX;
                this.StockCountUp(addNum);
                this.mStormGauge = this.mStormGauge%this.STORM_GAUGE_MAX;
            }
        }

        // The fill is the gauge as a fraction of the maximum, 0 to 1. The labels show stock and
        // are only refreshed by UpdateDispStorm.
        this.mGaugeStormWaitSprite.fillAmount = ((float)this.mStormGauge / (float)this.STORM_GAUGE_MAX);
        this.mGaugeStormSprite.fillAmount = ((float)this.mStormGauge / (float)this.STORM_GAUGE_MAX);
    }
    void StockCountUp(int add)
    {
        // The COUNT trigger and the sound play once per call, however many stocks were added or
        // whether clamping removed them.
        this.mStormGaugeStock += add;
        if (this.mStormGaugeStock > this.STORM_GAUGE_STOCK_MAX)
        {
            this.mStormGaugeStock = this.STORM_GAUGE_STOCK_MAX;
        }
        animator.SetTrigger(animStates.COUNT.ToString());
        SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_SkillChargeMax.ToString(), null);
    }
    public void UseStock(int sub, bool isEnemySkill = false)
    {
        // The requested amount is recorded before clamping. With stock 1 and sub 3, the record
        // grows by 3 and the stock becomes 0.
        this.mStormGaugeStock -= sub;

        // 記録用
        if (isEnemySkill == false)
        {
            LocationEntityBase<Quest>.getInstance().questtelegram.ChallengeQuestData.use_stormgauge += sub;
            LocationEntityBase<Quest>.getInstance().questtelegram.ChallengeQuestData.use_stormgauge_count++;
        }

        if (this.mStormGaugeStock < 0)
        {
            this.mStormGaugeStock = 0;
        }
    }

    public void UpdateDispStorm(CharacterCore Char ,int useGauge)
    {
        // Labels show the stock count, not the bar progress.
        this.mGaugeStormWaitLabel.text = string.Format("{0}", this.mStormGaugeStock);
        this.mGaugeStormLabel.text = string.Format("{0}", this.mStormGaugeStock);

        // if storm gauge is enough, use button sprite is active(enable)
        bool isActive = true;
        if(this.mStormGaugeStock < useGauge) {
            isActive = false;
        }

        if (Char.is_skill_possible == false) {
            isActive = false;
        }
        if (Char.IsAbnormalStatus(AbnormalStatusDefine.eType.SEAL)){
            isActive = false;
        }
        if (Char.IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)) {
            isActive = false;
        }
        if(Char.IsDamageMove) {
            isActive = false;
        }
        // The debug flag re-enables the button over every earlier condition, but the alive check
        // after it can still disable it.
        if (DevelopPlayerSettings.instance.debugBattleSetting.Debug_Skill_Check) {
            isActive = true;
        }
        if (Char.GaugeController.isAlive()==false)
        {
            isActive = false;
        }

        animator.SetBool(animStates.STORM.ToString(), isActive);
    }
    /// <summary>
    /// 未ボタンチェック
    /// </summary>
    public void CheckNonActiveStormSkillState() {
        // Repeats the button checks in the same order and stays silent when the button is blocked
        // for any reason other than cost or reload. When stock is short and the skill is also
        // unavailable, STORM_SHORT wins because it is checked first.
        if(FieldInterface.TargetPlayer == null) {
            return;
        }
        CharacterCore Char = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer);
        if(Char.GaugeController.isAlive() == false) {
            return;
        }
        if(DevelopPlayerSettings.instance.debugBattleSetting.Debug_Skill_Check) {
            return;
        }
        if(Char.IsAbnormalStatus(AbnormalStatusDefine.eType.SEAL)) {
            return;
        }
        if(Char.IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)) {
            return;
        }
        if(Char.IsDamageMove) {
            return;
        }
        if (this.mStormGaugeStock < Char.skill_cost)
        {
            SystemBase<BattleNavigationController>.Instance.AddMessage("STORM_SHORT", null);
        }
        else if(Char.is_skill_possible == false){
            SystemBase<BattleNavigationController>.Instance.AddMessage("STORM_RELOAD", null);
        }
    }

    public void ChangeStormObjEnabled(bool enabled)
    {
        // Toggles the whole offset_storm group, including both buttons.
        mStormObject.SetActive(enabled);
    }
}
