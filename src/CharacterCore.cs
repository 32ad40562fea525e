/*
 * Holds per-character battle state for a Unity unit, either a player deck member or an enemy, and
 * drives it every frame. SetupDeckInfo or SetEnemyInfo must run after Awake: Awake adds the body
 * and tap colliders, and Setup then caches the transform, clamps stats to unit-type caps and
 * scales them. Setup also picks the model setting that sizes those colliders and attaches the
 * GaugeController. Update gates on battle state, pause, tutorial lock and a live gauge before
 * UpdateMain runs abilities, combo skills, abnormal status, cooldowns and movement. LateUpdate
 * then runs pushing and records the ground-plane position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public partial class CharacterCore : MonoBehaviour, BattleDefine.iBattleParam
{
    /// <summary>
    /// Body collider added in SetupComponent during Awake; its centre, radius and height stay at
    /// component defaults until SetModelSetting copies them from the chosen model setting.
    /// </summary>
    private CapsuleCollider m_CapsuleCollider;
    /// <summary>
    /// Capsule on a separate child object, sized and layered from the developer tap-move settings
    /// so that tap picking uses its own shape and layer.
    /// </summary>
    private CapsuleCollider m_TapCollider;
    /// <summary>
    /// Assigned only in Setup, so it is null until SetupDeckInfo or SetEnemyInfo has run; Update
    /// and LateUpdate reach code that uses it only after the GaugeController, which those methods
    /// add after Setup, exists.
    /// </summary>
    private Transform m_Transform;
    private GameObject m_GameObject;

    private GaugeController m_GaugeController;
    public GaugeController GaugeController { get { return m_GaugeController; } }

    private ModelSetting m_model_setting;
    public ModelSetting model_setting { get { return m_model_setting; } }

    private ModelEffectSetting m_model_effect_setting;
    public ModelEffectSetting model_effect_setting { get { return m_model_effect_setting; } }

    private GameObject m_icon_object;
    public GameObject icon_object
    {
        get { return m_icon_object; }
        set { m_icon_object = value; }
    }
    public ParameterQuestIcon icon_component;
    
    private StatusController m_status_controller; //!< アイコンステータスのコントローラー
    public StatusController status_controller
    {
        get
        {
            // Looks the component up once and caches it; while icon_object is unset the property
            // returns null and retries on the next read.
            if (m_status_controller == null && icon_object != null)
            {
                m_status_controller = icon_object.GetComponent<StatusController>();
            }
            return m_status_controller;
        }
    }

    private GameObject m_gauge_object;
    public GameObject gauge_object
    {
        get { return m_gauge_object; }
        set { m_gauge_object = value; }
    }

    private GameObject m_hp_gauge;
    public GameObject hp_gauge
    {
        get { return m_hp_gauge; }
        set { m_hp_gauge = value; }
    }

    private UIUtil_Billbord m_hpgauge_billbord;
    public UIUtil_Billbord hpgauge_billbord
    {
        get { return m_hpgauge_billbord; }
        set { m_hpgauge_billbord = value; }
    }

    private GameObject m_gauge_object_skill;
    public GameObject gauge_object_skill
    {
        get { return m_gauge_object_skill; }
        set { m_gauge_object_skill = value; }
    }

    [SerializeField]
    private CharacterSetting m_character_setting = new CharacterSetting();
    public CharacterSetting character_setting { get { return m_character_setting; } }

    public bool is_front;
    public Vector3 m_init_position;
    public Vector3 m_init_angle;
    public float m_collision_radius;

    /// <summary>
    /// Cooldown progress; a skill counts as ready once this reaches set_cooling_time, and
    /// SetupDeckInfo starts it at that value so a player's skill is ready from the start.
    /// </summary>
    private float m_skill_cool_time;
    public float set_cooling_time
    {
        get
        {
            // Zero marks the value as not yet computed, so the lookup runs once and the result,
            // including the skill_cost read at that moment, is cached for later reads.
            if (m_set_cooling_time == 0f)
            {
                // With no cooldown table or an empty one, the cooldown falls back to 10.
                if (DevelopPlayerSettings.instance.stomSkillCoolTime == null || DevelopPlayerSettings.instance.stomSkillCoolTime.times.Length < 1)
                {
                    m_set_cooling_time = 10f;
                }
                else if (skill_cost >= DevelopPlayerSettings.instance.stomSkillCoolTime.times.Length)
                {
                    // A cost at or past the end of the table uses the last entry. For example, with 5
                    // entries and a cost of 7, the cooldown is times[4].
                    m_set_cooling_time = DevelopPlayerSettings.instance.stomSkillCoolTime.times[DevelopPlayerSettings.instance.stomSkillCoolTime.times.Length - 1];
                }
                else if (DevelopPlayerSettings.instance.stomSkillCoolTime.times[skill_cost] < 1f)
                {
                    // Table entries below 1 are treated as unset and replaced by the default of
                    // 10.
                    m_set_cooling_time = 10f;
                }
                else
                {
                    // Otherwise the cost indexes the table directly; for example, a cost of 2 uses
                    // times[2].
                    m_set_cooling_time = DevelopPlayerSettings.instance.stomSkillCoolTime.times[skill_cost];
                }
            }
            return m_set_cooling_time;
        }
    }
    /// <summary>
    /// Cache behind set_cooling_time; 0 means not yet computed.
    /// </summary>
    private float m_set_cooling_time;
    /// <summary>
    /// Cleared by ChangeRunning(false); while false, Update stops before UpdateMain, so the
    /// character is frozen.
    /// </summary>
    private bool m_isRunning = true;
    /// <summary>
    /// Defaults are the enemy values; Setup swaps both tags for players, and SetModelEffectSetting
    /// uses m_tag_name as its lookup key.
    /// </summary>
    private string m_tag_name = Define._tag_enemys;
    private string m_tag_target = Define._tag_players;
    
    public List<Renderer> m_renderers = new List<Renderer>();
    public Transform m_weapon_transform;
    public NonControlStateTelegram m_non_control_state_telegram = new NonControlStateTelegram();
    private bool is_hpgauge_set_end;

    /// <summary>
    /// Compares raw progress with the cached cooldown; the first read also triggers the cooldown
    /// computation.
    /// </summary>
    public bool is_skill_possible
    {
        get
        {
            return m_skill_cool_time >= set_cooling_time;
        }
    }

    /// <summary>
    /// An own skill with a name takes priority; otherwise the combo skill cost is used, and 1 is
    /// returned only when neither is present.
    /// </summary>
    public int skill_cost
    {
        get
        {
            if (m_skill_setting != null && !string.IsNullOrEmpty(m_skill_setting.skill_name))
            {
                return m_skill_setting.skill_cost;
            }
            if (mComboSkill != null)
            {
                return GetComboSkillUseCost;
            }
            return 1;
        }
    }

    //ボス
    bool mIsBoss;
    public bool IsBoss { get { return mIsBoss; } }
    //ジェム召喚で生成する敵のフラグ
    bool mIsSetup;
    public bool IsSetup { get { return mIsSetup; } set { mIsSetup = value;} }
    //キーマン
    bool mIsKeyman;
    public bool IsKeyman { get { return mIsKeyman; } }

    /// <summary>
    /// Public HP threshold flags shared with other code; nothing in this part reads or writes them.
    /// </summary>
    public bool mIsHP50Under;
    public bool mIsHP25Under;
    public bool mIsHP10Under;

    public GameObject member_info_effect;//!< ステータスアップエフェクト
    public GameObject shadow_effect;//!< 影エフェクト

    /// <summary>
    /// Snapshot of attack, defence, speed, range and cooldown taken in Setup after clamping and
    /// scaling, kept as a baseline separate from later changes to the live values.
    /// </summary>
    private int mOrgAttack;
    private int mOrgDefence;
    private float mOrgSpeed;
    private float mOrgAtkRange;
    private float mOrgAtkCoolTime;
    [SerializeField] private UriElementHolder element;
    BattleDefine.ELEMENT_TYPE mElement;
    public BattleDefine.ELEMENT_TYPE Element { get { return mElement; } }
    BattleDefine.UNIT_TYPE mUnitType;
    public BattleDefine.UNIT_TYPE UnitType { get { return mUnitType; } }

    GameObject mBossAura;
    private float mInvincibleTime;
    public Transform m_head_parts; //!< 頭部パーツのデータ

    #region データ化
    [SerializeField] private string updatestateus;

    /// <summary>
    ///  キャラクターが持っている特殊能力のIDリスト
    /// </summary>
    [SerializeField] private List<ABILITY> mAbilityList = new List<ABILITY>();
    /// <summary>
    /// 自身や、他のキャラクターに影響を与える特殊能力のリスト
    /// </summary>
    [SerializeField] private List<ABILITY> mSelfEffectiveAbilityList = new List<ABILITY>();
    /// <summary>
    /// 攻撃属性、あるいはスキル属性で状態異常の効果を与えるデータ
    /// </summary>
    [SerializeField] private ADD_ABNORMAL_STATUS mAddAbnormalStatus = new ADD_ABNORMAL_STATUS();
    /// <summary>
    /// このキャラクターに与えられている状態異常(状態異常ごとに持つ)
    /// </summary>
    [SerializeField] private List<SELF_ABNORMAL_STATUS> mSelfAbnormalStatus = new List<SELF_ABNORMAL_STATUS>();
    /// <summary>
    /// キャラクターに再生させている状態異常エフェクト
    /// </summary>
    private Dictionary<AbnormalStatusDefine.eType, GameObject> mSelfAbnormalEffects = new Dictionary<AbnormalStatusDefine.eType, GameObject>();

    /// <summary>
    /// キャラクターのアニメーションスロット
    /// </summary>
    [SerializeField] public animationState mAnimationState = new animationState();

    /// <summary>
    /// 切り替えフラグ
    /// </summary>
    private bool m_is_change_anime = false;

    /// <summary>
    /// モーション設定
    /// </summary>
    private MotionSetting m_motion_setting;

    /// <summary>
    /// モーションの一覧
    /// </summary>
    private List<string> m_all_clip_name = new List<string>();

    private eWeaponAtkType mWeaponAtkType = eWeaponAtkType.NONE;    // デフォルトはなし

    public CharacterStateTelegram m_character_state_telegram = new CharacterStateTelegram(); //!< キャラクターの状態にかかる電報メッセージ(攻撃中,移動中)
    [SerializeField]
    private bool m_is_attack = false;
    [SerializeField]
    private bool m_is_storm = false;
    [SerializeField]
    private int m_attack_count = 0;
    private AttackSetting m_attack_setting;
    /// <summary>
    /// Static master tables shared by every CharacterCore instance and kept for the life of the
    /// process.
    /// </summary>
    private static Dictionary<string, AttackSetting> MST_ATTACK_SETTING = new Dictionary<string, AttackSetting>(); //!< アタックセッティング
    private static Dictionary<string, AttackOrderSetting> MST_ATTACK_ORDER_SETTING = new Dictionary<string, AttackOrderSetting>(); //!< アタックオーダーセッティング
    private static Dictionary<string, SkillSetting> MST_SKILL_SETTING = new Dictionary<string, SkillSetting>(); //!< スキルセッティング
    /// <summary>
    /// Static flag shared by every instance.
    /// </summary>
    private static bool IS_LOAD_SETTING = false;
    /// <summary>
    /// Static counter shared by every instance, starting at the minimum player number.
    /// </summary>
    public static int count = BattleDefine._minimum_player_number;
    [SerializeField]
    private List<ParticleController> tmpEffect = new List<ParticleController>();           //!< 攻撃用スタックデータ
    private string m_attack_rate;
    /// <summary>
    /// -1 means no attack order has been used yet.
    /// </summary>
    private int m_old_order_number = -1;
    private int m_attack_number;
    private bool m_attack_end;  
    private Dictionary<int,AttackOrderSetting> m_order_list = new Dictionary<int,AttackOrderSetting>();
    public List<AttackSetting> m_attack_list = new List<AttackSetting>();

    private IEnumerator AttackEndProcessingCorutine;

    /// <summary>
    /// 連携スキル情報
    /// </summary>
    [SerializeField] private COMBOSKILL mComboSkill = new COMBOSKILL();

    /// <summary>
    /// 自身に影響を与える連携スキルのリスト
    /// </summary>
    [SerializeField] private List<SELF_EFFECTIVE_COMBOSKILL> mSelfEffectiveComboSkill = new List<SELF_EFFECTIVE_COMBOSKILL>();

    GameObject mStatusUpEft = null;

    private bool m_isDead = false;		// 死亡フラグ
    private bool m_isDamage = false;	// ダメージ中
    private bool m_isDamageMove = false; // ノックバック中

    bool isDeathChecking;
    bool isDrop;          //!< 敵消滅フェーズフラグ

    /// <summary>
    /// キャラバトル情報
    /// </summary>
    [SerializeField] private CHAR_BATTLE_DEBUG mBattleDebug = new CHAR_BATTLE_DEBUG();    

    private List<motionEventName> motionEventCalled = new List<motionEventName>(); //!< モーションイベントが呼ばれたかフラグ

    private IEnumerator AttackExitCheckCorutine;
    [SerializeField] private TapmovePositionContainer _mTapmovePositionContainer;

    public DirectionObjectData directionObject;

    /// <summary>
    /// ダメージに対する反応状況あれこれ
    /// </summary>
    [SerializeField] private playWaveStatus current_playwave_status; // !< 現在のアニメーションの挙動状態(easing系を取得するために残しておく)

    [SerializeField] private GameObject toposition; //!< 目的地
    private GameObject m_judge_character = null;

    /// 各アタックレンジの当たり判定リスト
    Dictionary<string, Collider> AttackRangeColliderList = new Dictionary<string, Collider>();
    /// <summary>
    /// スキルレンジ
    /// </summary>
    Collider m_SkillRangeCollider;
    /// <summary>
    /// タッチ可能レンジ
    /// </summary>
    Collider m_TouchRangeCollider;
    string m_attack_range = null;
    Vector3 m_attack_range_size = Vector3.zero;

    [SerializeField]
    private string current_move_motion; //!< 移動に用いるマウトを格納する

    [SerializeField]
    private bool on_reach; //!< 目的地に到着したイベントが発生した

    private Action on_reach_action; //!< 目的地に到着した際に発生するイベント

    private bool isOnTapCharaRotated;	// タップ時キャラクタ回転済み

    //制御関連
    Vector3 mLastPos;	//差分確認用
    bool mIsNotCharPush;	//キャラをざっこを無視して押す判定を無視
    public bool m_target_decide = false; //!< ターゲット決定情報

    #endregion


    #region スキル情報系
    /// <summary>
    ///  スキルを格納するクラス
    /// </summary>
    [SerializeField]
    private SkillSetting m_skill_setting;

    /// <summary>
    /// スキルを使っているか
    /// </summary>
    private bool m_is_skill = false;

    /// <summary>
    /// Vector3.up serves as the marker for no saved pre-skill position; ChangeActive restores and
    /// resets it only when the value differs.
    /// </summary>
    private Vector3 before_skill_position = Vector3.up;
    /// <summary>
    /// スキルの当たり判定を出現させる位置を格納している
    /// </summary>
    private Dictionary<int, int> m_skill_hit_index_list;

    /// <summary>
    /// スキルでダメージを与える時に必要
    /// フレーム内で複数回当たった時、ダメージが複数回発生するので
    /// 重複チェック用で必要
    /// </summary>
    public List<GameObject> m_skill_targets = new List<GameObject>();

    /// <summary>
    /// スキルの情報
    /// </summary>
    IEnumerator SkillCorutine = null;

    private bool is_skip;  //!< スキルを抜ける
    #endregion

    #region 武器関係
    public string weapon_nodename = "weapon"; //武器のノード名格納用

    /// <summary>
    /// 武器のコレクション情報
    /// </summary>
    [SerializeField]
    public List<GameObject> m_weapon_collection = new List<GameObject>();
    #endregion

    #region enemy_gimmick
    /// <summary>
    /// どの状態のギミックか
    /// </summary>
    bool m_is_enemy_skill = false;

    private eHomingType mHomingType = eHomingType.NONE;
    GameObject mHomingTarget = null;

    private float special_wait_time;  //!< ディレイ
    private bool is_move_start;
    #endregion

    [SerializeField] public List<ENEMY_PARAM> mEnemySkillPatternTypeParamList = new List<ENEMY_PARAM>();
    
    GameObject mAroundAuraEft;
    bool mIsEnemyAroundAuraIn = false;

    /// <summary>
    /// 無敵中かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsInvincible()
    {
        // Invincible while any time is left; UpdateInvincibleTime counts it down to exactly zero.
        if (mInvincibleTime > 0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 無敵タイム更新
    /// </summary>
    private void UpdateInvincibleTime()
    {
        // Counts down in battle time from TimeController rather than Unity time, then clamps at
        // zero so the value never goes negative.
        mInvincibleTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();
        if (mInvincibleTime < 0f)
        {
            mInvincibleTime = 0f;
        }
    }

    #region Unity Function

    private void Awake()
    {
        // Colliders are created here so that SetModelSetting, called later during setup, can size
        // them.
        this.SetupComponent();
        m_non_control_state_telegram.name = gameObject.name;
    }
    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    private void Update()
    {
        // Nothing runs outside an active battle of the quest main menu.
        if (LocationEntityBase<QuestMainMenu>.getInstance() == null
            || !LocationEntityBase<QuestMainMenu>.getInstance().isBattle)
        {
            return;
        }

        // The gauge is added only by the setup methods, so this check also keeps UpdateMain from
        // running before Setup has cached m_Transform.
        if (m_GaugeController == null || !m_GaugeController.isAlive())
        {
            return;
        }
        // One-time HP gauge resize for ordinary units; bosses and key characters keep their gauge
        // size, and their flag stays false so the check repeats each frame with no effect.
        if (!is_hpgauge_set_end)
        {
            if (!IsBoss && !IsKeyman)
            {
                GaugeController.ChangeSizeOfHPGauge();
                is_hpgauge_set_end = true;
            }
        }
        //ポーズ中かつ、進行可能フラグがオフの時はスルー
        if (!m_isRunning || !APEvent_QuestMainMenu.Is_Character_Acting)
        {
            return;
        }

        // While the tutorial holds its lock, the character does nothing beyond the gauge resize
        // above.
        if (SystemBase<TutorialBattleController>.Instance != null &&
            SystemBase<TutorialBattleController>.Instance.IsLockOnTutorial())
        {
            return;
        }
        
        // Runs only after the battle, gauge, pause, acting and tutorial gates all pass.
        this.UpdateMain();
    }

    /// <summary>
    /// LateUpdate is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void LateUpdate()
    {
        // Unlike Update, this does not require isBattle, so pushing can still run outside the
        // battle phase.
        if (LocationEntityBase<QuestMainMenu>.getInstance() == null)
        {
            return;
        }

        // While the skill dialog is in use, pushing is skipped and mLastPos keeps its previous
        // value.
        if (SystemBase<SkillDialogController>.Instance != null && SystemBase<SkillDialogController>.Instance.use_skill)
        {
            return;
        }

        if (m_GaugeController == null || !m_GaugeController.isAlive())
        {
            return;
        }
        // Push handling runs before the position is recorded below.
        this.PushUpdate();
        // Stored on the ground plane with y forced to 0, so later comparisons ignore height.
        mLastPos = m_Transform.position;
        mLastPos.y = 0.0f;
    }

    private void OnDestroy()
    {
        // m_GameObject is set only in Setup, so a character destroyed before setup skips the
        // removal.
        if (m_GameObject)
        {
            ObjectCharacterTemp.RemoveTemp(m_GameObject);
        }
    }

    #endregion



    private void SetupComponent()
    {
        // Added at runtime, so each CharacterCore gets exactly one body capsule of its own.
        m_CapsuleCollider = gameObject.AddComponent<CapsuleCollider>();
        ObjectCharacterTemp.GetTemp<CharacterCore>(m_GameObject);

        // The tap collider lives on a named child object created through FactoryPrefab.Initialize
        // with this object as parent.
        GameObject obj = new GameObject(":m_TapCollider");
        m_TapCollider = FactoryPrefab.Initialize(obj, gameObject).AddComponent<CapsuleCollider>();
    }
    /// <summary>
    /// キャラクターのセットアップ
    /// </summary>
    private void Setup()
    {

        // Unit type comes from the numeric attribute in the setting and selects the stat caps
        // below.
        this.mUnitType = (BattleDefine.UNIT_TYPE)m_character_setting.attribute;

        // Players switch their own tag and target tag, register in the player list and copy their
        // base stat fields into the runtime fields; enemies arrive with those runtime fields
        // already filled.
        if (ObjectPlayer.IsMatchType(gameObject))
        {
            m_tag_name = Define._tag_players;
            m_tag_target = Define._tag_enemys;

            ObjectPlayer.AddPlayerList(this.gameObject);

            m_character_setting.atk_cooltime = m_character_setting.cool_time;
            m_character_setting.move_speed = m_character_setting.moving_force;
            m_character_setting.st_critical = m_character_setting.critical_rate;
            m_character_setting.search_radius = UnitTypeStatus.GetSearchRadius(this.mUnitType);
        }

        // ステータスの補正
        // 速度
        if (m_character_setting.move_speed > UnitTypeStatus.GetMoveSpeed(this.mUnitType))
        {
            m_character_setting.move_speed = UnitTypeStatus.GetMoveSpeed(this.mUnitType);
        }
        // クールタイム
        if (m_character_setting.atk_cooltime > UnitTypeStatus.GetCoolTime(this.mUnitType))
        {
            m_character_setting.atk_cooltime = UnitTypeStatus.GetCoolTime(this.mUnitType);
        }
        // 射程
        if (m_character_setting.attack_range_rate > UnitTypeStatus.GetAttackRangeRate(this.mUnitType))
        {
            m_character_setting.attack_range_rate = UnitTypeStatus.GetAttackRangeRate(this.mUnitType);
        }
        // 会心率
        if (m_character_setting.st_critical > UnitTypeStatus.GetCriticalRate(this.mUnitType))
        {
            m_character_setting.st_critical = UnitTypeStatus.GetCriticalRate(this.mUnitType);
        }
        // 回復力
        if (m_character_setting.back_cure > UnitTypeStatus.GetBackCureValue(this.mUnitType))
        {
            m_character_setting.back_cure = UnitTypeStatus.GetBackCureValue(this.mUnitType);
        }
        // Stats are clamped to the unit-type caps first and then divided by 100; for example, a
        // move speed of 150 with a cap of 120 becomes 120 and then 1.2. Critical rate and back
        // cure are clamped but not scaled.
        m_character_setting.move_speed = m_character_setting.move_speed / 100.0f;
        m_character_setting.atk_cooltime = m_character_setting.atk_cooltime / 100.0f;
        m_character_setting.attack_range_rate = m_character_setting.attack_range_rate / 100.0f;

        // Cached here rather than in Awake, which is why the per-frame code waits until setup has
        // finished.
        m_Transform = transform;
        m_GameObject = gameObject;
        var animation = ObjectCharacterTemp.GetTemp<Animation>(this.gameObject);
        if (animation != null)
        {
            // AlwaysAnimate keeps the Animation component playing when the character is off
            // screen.
            animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }

        initTransform();

        // Baselines are taken after clamping and scaling, so mOrgSpeed and mOrgAtkCoolTime are in
        // the divided units.
        mOrgAttack = m_character_setting.attack;
        mOrgDefence = m_character_setting.defence;
        mOrgSpeed = m_character_setting.move_speed;
        mOrgAtkRange = m_character_setting.getAttackRangeRate;
        mOrgAtkCoolTime = m_character_setting.atk_cooltime;

        mLastPos = m_init_position; //初期化中心位置取得

        // Only renderers whose direct parent is this transform are kept; deeper descendants are
        // left out.
        var renderers = this.gameObject.GetComponentsInChildren<Renderer>(); //自分の子オブジェクトのRendererを取得
        foreach (Renderer renderer in renderers)
        {
            if (renderer.transform.parent.Equals(m_Transform))
            {
                m_renderers.Add(renderer);
            }
        }
        // Looks for a direct child named weapon.
        m_weapon_transform = this.gameObject.transform.FindChild("weapon"); //武器のトランスフォームのの検索を行う

        m_non_control_state_telegram.state = NonControlStateTelegram.State.None;

        // Copies the plain stat values into their Crypt counterparts after clamping; SetEnemyInfo
        // changes the defence copy afterwards for tutorial bosses.
        m_character_setting.mCryptHpMax.Param = m_character_setting.hp_max;
        m_character_setting.mCryptHpNow.Param = m_character_setting.hp_now;
        m_character_setting.mCryptAttack.Param = m_character_setting.attack;
        m_character_setting.mCryptDefence.Param = m_character_setting.defence;
        m_character_setting.mCryptCritical.Param = m_character_setting.st_critical;
    }

    /// <summary>
    /// キャラクターの初期位置の座標、オイラー角情報を取得する
    /// </summary>
    public void initTransform()
    {
        // Records the current world position and Euler angles as the reference pose.
        m_init_position = m_Transform.position;
        m_init_angle = m_Transform.eulerAngles;
    }

    /// <summary>
    /// キャラクターのエスケープ位置への移動、消滅アニメーションを止める
    /// </summary>
    public void ChangeInitilizePosition()
    {        
        // Only makes the character active again; position and animation are not changed here.
        ChangeActive(true);
    }

    /// <summary>
    /// デッキの初期化
    /// </summary>
    /// <param name="deck"></param>
    public void SetupDeckInfo(CharacterSetting deck)
    {
        // The order matters: Setup needs the new setting, SetModelSetting needs the colliders from
        // Awake, SetModelEffectSetting uses the tag Setup picked, and the gauge needs the model
        // effect setting.
        deck.init();
        m_character_setting = deck;
        // Clamps stats, swaps tags for players and caches the transform before any later step uses
        // them.
        this.Setup();
        this.SetModelSetting();
        this.SetModelEffectSetting();
        // Adding the gauge here is what opens the Update and LateUpdate gates for this character.
        m_GaugeController = gameObject.AddComponent<GaugeController>();
        m_GaugeController.SetCharacterSetting(deck, model_effect_setting);

        // Motion settings are applied after the model, since both depend on the same character
        // setting.
        this.SetMotionSetting();

        if (!string.IsNullOrEmpty(m_character_setting.comboskill))
        {
            SetComboSkillParam(m_character_setting.comboskill);
        }
        // Attack setting is built after combo skill parameters, so both are in place before the
        // cooldown is read below.
        this.InitializeAttackSetting();
        
        mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, "NONE");

        // Abilities are granted only for rarities that count as post-evolution.
        if (UtilityGame.IsAfterEvolution(m_character_setting.rare))
        {
            this.AddAbility(m_character_setting.ability_id);
        }

        // Reading set_cooling_time here fixes the cached cooldown using the skill cost known at
        // this point, and filling progress to that value makes the skill usable immediately.
        m_skill_cool_time = this.set_cooling_time;
    }

    /// <summary>
    /// エネミーの情報をキャラクターにセッティングしていく
    /// </summary>
    /// <param name="deck"></param>
    public void SetEnemyInfo(EnemySetting deck)
    {
        // Follows the same setup order as SetupDeckInfo, then adds enemy-only flags, homing and
        // weapon types.
        deck.init();
        m_character_setting = deck;

        this.Setup();
        this.SetModelSetting();
        this.SetModelEffectSetting();
        m_GaugeController = gameObject.AddComponent<GaugeController>();
        m_GaugeController.SetCharacterSetting(deck, model_effect_setting);
        this.SetMotionSetting();
        //ボス
        mIsBoss = m_character_setting.is_boss;
        //キーマン
        if (!string.IsNullOrEmpty(m_character_setting.step_the_trigger_id) ||
            !string.IsNullOrEmpty(m_character_setting.step_in_loop_man))
        {
            // Either a step trigger id or a step loop entry marks the enemy as a key character,
            // which also skips the HP gauge resize in Update.
            mIsKeyman = true;
        }


        // チュートリアルステージでは防御力+200（ボス）
        if (mIsBoss && APEvent_PlayerGuide.isTutorialStage())
        {
            // The boost goes to the encrypted defence and is mirrored into the gauge's element,
            // which SetCharacterSetting already filled with the old value.
            m_character_setting.mCryptDefence.Param += 200;
            this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
        }

        this.InitializeAttackSetting();

        // An empty abnormal-status setting is passed as NONE, matching what players get.
        if (string.IsNullOrEmpty(m_character_setting.Abnormal))
        {
            mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, "NONE");
        }
        else
        {

            mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, m_character_setting.Abnormal);
        }

        this.SetUpEnemyType();
        

        //プレイヤーホーミングタイプ
        if(string.IsNullOrEmpty(m_character_setting.player_homing_type))
        {
            // Enemies with no homing type home on the NEAR target by default.
            mHomingType = eHomingType.NEAR;
        }
        else
        {
            // Enum.Parse needs the string to match an eHomingType name exactly, including case, or
            // it throws.
            mHomingType = (eHomingType)(int)Enum.Parse(typeof(eHomingType), m_character_setting.player_homing_type);
        }

        //武器攻撃タイプ

        if (string.IsNullOrEmpty(m_character_setting.weapon_atk_type))
        {
            mWeaponAtkType = eWeaponAtkType.NONE;
        }
        else
        {
            mWeaponAtkType = (eWeaponAtkType)(int)Enum.Parse(typeof(eWeaponAtkType), m_character_setting.weapon_atk_type);
            // Any weapon attack type also sets mIsNotCharPush, which the field comment describes
            // as ignoring character pushing.
            this.mIsNotCharPush = true;
        }

        // Called last, so setup finishes with mIsSetup set and the attack, skill and damage flags
        // cleared.
        UpdateSetupFlg();
    }

    /// <summary>
    /// セットアップフラグ更新
    /// </summary>
    public void UpdateSetupFlg()
    {
        // Marks the character as set up and clears action flags so it starts idle; also public, so
        // other code can reset the same state.
        this.mIsSetup = true;
        this.m_is_attack = false;
        this.m_is_skill = false;
        this.m_isDamage = false;
        this.m_isDamageMove = false;
    }

    /// <summary>
    /// モデルエフェクトのセッティング
    /// </summary>
    private void SetModelEffectSetting()
    {
        // mdl_name must have at least four characters for the Substring check. The fourth
        // character being E, a gimmick head name or the explosion-death flag each select the
        // explosion effect set.
        if (this.character_setting.mdl_name.Contains(BattleDefine._gimmick_name_head) ||
            this.character_setting.mdl_name.Substring(3, 1).Equals("E") ||
            this.character_setting.is_explosion_death)
        {
            m_model_effect_setting = LoadJsons_ModelEffectSetting.GetExplosionType();
        }
        else
        {
            // Otherwise the effect set is looked up by this character's tag, which differs for
            // players and enemies after Setup.
            m_model_effect_setting = ILoadJsonUserDefault<ModelEffectSetting>.GetInstance().Get(this.m_tag_name);
        }
    }

    /// <summary>
    /// モデルのセッティング
    /// </summary>
    private void SetModelSetting()
    {
        string head_parts_name = string.Empty;

        // Tries every model type in enum order and keeps the last one found. It stops at the first
        // whose head joint exists under this object or whose name equals weapon_atk_type; if none
        // matches, the last found setting stays.
        foreach (BattleDefine.MODELTYPE modeltype in Enum.GetValues(typeof(BattleDefine.MODELTYPE)))
        {
            ModelSetting found_setting = ILoadJsonUserDefault<ModelSetting>.GetInstance().Get(modeltype.ToString());

            if (found_setting == null)
            {
                continue;
            }
            m_model_setting = found_setting;

            // The head joint name comes by reflection from the setting's head property and may be
            // null or empty, which counts as not matching.
            head_parts_name = GetJointInfo("head");
            m_head_parts = this.gameObject.transform.Find(head_parts_name);

            if ((!string.IsNullOrEmpty(head_parts_name) && m_head_parts != null) || modeltype.ToString().Equals(m_character_setting.weapon_atk_type))
            {
                break;
            }
        }

        // The capsule centre's y is forced to 0 so that only the model's x and z offsets apply.
        m_CapsuleCollider.center = new Vector3(m_model_setting.capsule_center.x, 0, m_model_setting.capsule_center.z);
        m_CapsuleCollider.radius = m_model_setting.capsule_radius;
        m_CapsuleCollider.height = m_model_setting.capsule_height;
        m_collision_radius = m_model_setting.capsule_radius;

        // The tap collider ignores the model and uses the developer tap-move settings for every
        // character.
        m_TapCollider.center = DevelopPlayerSettings.instance.tapMoveSetting.characollider.center;
        m_TapCollider.radius = DevelopPlayerSettings.instance.tapMoveSetting.characollider.radius;
        m_TapCollider.height = DevelopPlayerSettings.instance.tapMoveSetting.characollider.height;
        m_TapCollider.gameObject.layer = DevelopPlayerSettings.instance.tapMoveSetting.characollider.layer;
    }

    #region MainUpdate
    /// <summary>
    /// 状態異常中も更新されるメイン更新
    /// </summary>
    private void UpdateMain()
    {
        // Abilities, combo skills, abnormal states, skill cooldown and invincibility are updated
        // before the freeze check, so they keep progressing while the character is frozen.
        UpdateEnemySkillPattern();

        this.UpdateAbility();

        this.UpdateComboSkill();

        this.UpdateAbnormalStatus();

        //スキルクールタイム計算
        this.UpdateSkillCoolTime();

        //行動不能処理系
        this.UpdateInvincibleTime();//無敵タイム更新
        
        //フリーズ状態処理
        if (this.IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE))
        {
            // Frozen players still refresh their status icon; everything from gimmicks to movement
            // is skipped.
            if (ObjectPlayer.IsMatchType(this.gameObject))
            {
                icon_object.GetComponent<StatusController>().UpdateStatusIcon(this);
            }
            return;
        }

        

        // Gimmick checks, animation, the screen marker and movement run only when not frozen.
        this.UpdateGimmick();

		    this.AnimeUpdate();

        
        SystemBase<ScreenMarkerController>.Instance.UpdateMarkerOfCharacter(
            m_Transform.position,
            this
            );

        // Enemies and players take separate movement paths, chosen by the object's type.
        if (ObjectEnemy.IsMatchType(gameObject))
        {
            this.UpdateEnemyMove();
        }
        else
        {
            this.UpdatePlayerMove();
        }
    }

    #endregion

    /// <summary>
    /// タップ移動かどうか
    /// </summary>
    /// <returns></returns>
    private bool isTapMoving
    {
        get
        {
            // True only while the field reports tap-move and this object is the player being
            // dragged.
            if (FieldInterface.getInstance() == null)
                return false;
            return FieldInterface.getInstance().isTapMove && gameObject.Equals(FieldInterface.getInstance().m_drag_on_player);
        }
    }

    #region Update_gimmick
    private void UpdateGimmick() //地形ギミック処理
    {
        if (ObjectPlayer.IsMatchType(gameObject))
        {
            // Only players trigger terrain gimmicks.
            var pos = this.m_Transform.position;
            // The sweep starts at y = -5 and travels 10 units upward, so it covers a vertical
            // column from about -5 to 5 around the character with the model's capsule radius.
            pos.y = -5.0f;
            RaycastHit[] hit = Physics.SphereCastAll(
                pos
                , this.model_setting.capsule_radius
                , transform.up, 10.0f);
            foreach (RaycastHit hitItem in hit)
            {
                // Each gimmick-tagged hit is reported on every frame the character stands over it,
                // not just on entry.
                if (hitItem.collider.gameObject.tag.Equals(Define._tag_gimmick))
                {
                    var gimmick_core = hitItem.collider.gameObject.GetComponent<IGimmickActionImplement>();
                    // The trigger method is invoked by name through SendMessage with the hit
                    // collider, so the gimmick reacts as if a trigger had been entered.
                    gimmick_core.SendMessage("OnTriggerEnter", hitItem.collider);
                }
            }
        }
    }
    #endregion

    #region Update_ステータス関係

    /// <summary>
    /// アニメの第引数によって、オートかストップか
    /// </summary>
    /// <param name="isRunning"></param>
    public void ChangeRunning(bool isRunning)
    {
        // Calls with the current state are ignored, so the animation is never paused or restarted
        // twice.
        if (m_isRunning.Equals(isRunning))
        {
            return;//変更なしのために戻す
        }
        else if (isRunning)
        {
            // Resuming restarts the animation before the flag lets UpdateMain run again.
            this.RestartAnime();
        }
        else if (isRunning == false)
        {
            this.AnimePause();
        }
        m_isRunning = isRunning;
    }

    /// <summary>
    /// プレイヤー選択状態かどうか
    /// </summary>
    /// <param name="is_select"></param>
    public void ChangeSelect(bool is_select)
    {
        // Relies on status_controller finding the icon's controller, so icon_object must be set
        // first.
        status_controller.CallSelect(is_select);
        // Selecting returns the character to controllable; deselecting moves it to Wait only if it
        // was in None, so other non-control states are kept.
        ChangeControlState(is_select);

        // The info effect is hidden while the character is selected and shown again when
        // deselected.
        if (member_info_effect)
        {
            member_info_effect.SetActive(!is_select);
        }
    }

    /// <summary>
    /// スキルゲージを監視
    /// </summary>
    public void CheckSkillStatusToController()
    {
        // Storm display updates are skipped while the skill dialog is in use.
        if (SystemBase<SkillDialogController>.Instance.use_skill)
        {
            return;
        }

        // An own skill takes priority; the combo skill is used only when there is no named skill.
        if (m_skill_setting != null && !string.IsNullOrEmpty(m_skill_setting.skill_name))
        {
            ControllSkill();
        }
        else
        {
            ControllComboSkill();
        }
    }
    
    private void ControllComboSkill()
    {
        // A combo skill of type NONE leaves the storm display untouched.
        if (mComboSkill.Type == ComboSkillDefine.eType.NONE)
        {
            return;
        }

        SystemBase<StormGaugeController>.Instance.UpdateDispStorm(this, GetComboSkillUseCost);
    }

    /// <summary>
    /// スキルの状態を管理
    /// </summary>
    private void ControllSkill()
    {
        // Repeats the caller's check so the method does nothing without a named skill.
        if (m_skill_setting == null || string.IsNullOrEmpty(m_skill_setting.skill_name))
        {
            return;
        }

        SystemBase<StormGaugeController>.Instance.UpdateDispStorm(this, m_skill_setting.skill_cost);
    }

    /// <summary>
    /// クールタイムの状態
    /// </summary>
    public void CheckSkillStatusToIcon()
    {
        // Until the cooldown is complete the icon shows the skill as unavailable, whatever the
        // other conditions.
        if (!is_skill_possible)
        {
            status_controller.CallSkillState(is_front, false);
            return;
        }

        // After cooldown, availability comes from IsUseSkill for an own skill or IsUseComboSkill
        // otherwise.
        if (m_skill_setting != null && !string.IsNullOrEmpty(m_skill_setting.skill_name))
        {
            if (IsUseSkill())
            {
                status_controller.CallSkillState(is_front, true);
            }
            else
            {
                status_controller.CallSkillState(is_front, false);
            }
        }
        else
        {
            if (IsUseComboSkill())
            {
                status_controller.CallSkillState(is_front, true);
            }
            else
            {
                status_controller.CallSkillState(is_front, false);
            }
        }
    }

    #endregion

    #region Update_Object

    /// <summary>
    /// キャラクターの可視化切り替え用
    /// </summary>
    /// <param name="is_active"></param>
    public void ChangeActive(bool is_active)
    {
        // Non-players are simply activated or deactivated; players go through the checks below.
        if (!ObjectPlayer.IsMatchType(gameObject))
        {
            this.gameObject.SetActive(is_active);
        }
        else
        {
            // Runs for players on every call, before the no-change check, so the attack range
            // collider is handled even when visibility stays the same.
            SystemBase<ColliderController>.Instance.CallCollider(m_attack_setting.range_object);
            // No change needed when the active state already matches.
            if (this.gameObject.activeSelf.Equals(is_active))
            {
                return;
            }
            else if (!LocationEntityBase<Quest>.getInstance().isInField(this.name))
            {
                // A player not in the field is forced inactive whatever is requested.
                if(this.gameObject.activeSelf == true)
                {
                    this.gameObject.SetActive(false);
                }
                return;
            }
            else if (is_active)
            {
                // Reactivation happens only for players that are in the field.
                gameObject.SetActive(is_active);
            }
            else
            {
                // If a skill saved a position, the player is moved back, the marker is reset and
                // idle plays before hiding.
                if (!before_skill_position.Equals(Vector3.up))
                {
                    m_Transform.position = before_skill_position;
                    before_skill_position = Vector3.up;
                    this.AnimationPlay(m_motion_setting.idle, false);
                }
                this.gameObject.SetActive(is_active);
            }
        }
    }

    /// <summary>
    /// 死亡でフラグ使ってオブジェクトを削るので必要
    /// </summary>
    public void FinishActive()
    {
        // Reactivates unconditionally, skipping the player checks in ChangeActive.
        this.gameObject.SetActive(true);
    }

    #endregion


    #region Otherメソッド

    private string GetJointInfo(string jointname)
    {
        // An empty joint name returns an empty string without reflection.
        if (string.IsNullOrEmpty(jointname))
        {
            return string.Empty;
        }
        // Looks up a ModelSetting property named by jointname through MyRefretion; a null property
        // value returns null rather than an empty string.
        PropertyInfo prop_info = MyRefretion.GetProperty<ModelSetting>(m_model_setting, jointname);
        return (prop_info.GetValue(m_model_setting, null) == null) ? null : prop_info.GetValue(m_model_setting, null).ToString();
    }

    //デバック用でキャラクターの движение を止める必要があるため
    public void ChangeControlState(bool isControl)
    {
        // true returns the character to control state None.
        if (isControl)
        {
            this.m_non_control_state_telegram.state = NonControlStateTelegram.State.None;
        }
        else if (this.m_non_control_state_telegram.state.Equals(NonControlStateTelegram.State.None))
        {
            // false moves None to Wait and keeps any other non-control state.
            this.m_non_control_state_telegram.state = NonControlStateTelegram.State.Wait;
        }

    }
    
    /// <summary>
    /// 情報エフェクト等の生成
    /// </summary>
    /// <param name="type"></param>
    public void SetInfoEffect(int type)
    {
        const string _effect_name_00 = "eff_cm_0535_00";
        const string _effect_name_01 = "eff_cm_0534_00";

        // Both effects come from the common effect asset bundle.
        var asset_name = LoaderSetting.effect_asset;
        // Type 1 selects one effect and any other value selects the other.
        var asset_path = (type == 1) ? _effect_name_01 : _effect_name_00;
        var factory = new FactoryPrefabFromAssetBundle();
        var bundle = factory.load(asset_name, asset_path);
        // The effect is created as a child of this character so it follows it.
        var obj = FactoryPrefab.Create(bundle, gameObject);

        // スキルのように回転する必要もなければ、移動もしがいに置いておく
        obj.transform.localPosition = Vector3.zero;
        // Stored as member_info_effect, which ChangeSelect later shows and hides; a previous
        // effect in the field is replaced without being destroyed here.
        this.member_info_effect = obj;

        //表示
        if (type == 1)
        {
            // Only type 1 changes the effect hide status right after creation.
            this.ChangeEffectHideStatus(true, true);
        }
    }

    public void Event_KeyEnemy_CameraWork()
    {
        // Starts the key-enemy camera coroutine on this component, so it stops if this object is
        // disabled or destroyed.
        StartCoroutine(Event_KeyEnemy_CameraWork_Coroutine());
    }
    #endregion
}
