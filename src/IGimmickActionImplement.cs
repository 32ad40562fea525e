/*
 * Base component for every gimmick. Set stores the GimmickSetting and must come before Init, which
 * reads it. Init builds the hit collider, loads the waiting effect, reads the abnormal status, the
 * element and the vanish times. A trigger entry calls Execute unless a skill is in use. The base
 * Execute sphere-casts to refill the shared hit list and plays the damage effect. Subclasses then
 * read that list through GetHitTargets and usually end with Death, which strips the colliders and
 * deactivates the object after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class IGimmickActionImplement : MonoBehaviour
{
    /// <summary>
    /// One object found by the hit scan, with its character core and gimmick component looked up.
    /// </summary>
    [System.Serializable]
    public class GimmickHitTarget
    {
        public targetType type;
        public GameObject gameObject;
        public CharacterCore core;
        public IGimmickActionImplement gimmick;

        public enum targetType
        {
            none,
            character,
            gimmick,
        }

        public bool isCharacter
        {
            get
            {
                return core != null;
            }
        }

        public bool isGimmick
        {
            get
            {
                return gimmick != null;
            }
        }

        /// <summary>
        /// When an object has both a character core and a gimmick component, it is classed as a
        /// character, so it never appears among the gimmick targets.
        /// </summary>
        public void setType()
        {
            if (isCharacter)
                type = targetType.character;
            else if (isGimmick)
                type = targetType.gimmick;
            else
                type = targetType.none;
        }
    }

    //gimmickの設定データ
    public GimmickSetting setting;

    //エフェクト
    public GameObject wait_effect_object;

    //ダメージ範囲
    public Collider damage_collider;

    //反応範囲
    public Collider hit_collider;

    //!< 連鎖ギミック判定
    public bool isChainExecute = false;

    //!< ギミックで付与する異常状態
    [SerializeField] public CharacterCore.ADD_ABNORMAL_STATUS abnormal;

    //!< ギミックの属性
    [SerializeField]public BattleDefine.ELEMENT_TYPE mElement;
    //!< ギミックが見えなくなるまでの時間
    public float mVanishStartTime;
	public float mVanishTime;

    /// <summary>
    /// Refilled on each Execute and read by GetHitTargets; serialized, so it shows the last scan in
    /// the inspector.
    /// </summary>
    [SerializeField]
    List<GimmickHitTarget> hittarget = new List<GimmickHitTarget>();

    //============================================================================================

    public IGimmickActionImplement Set(GimmickSetting s)
    {
        setting = s;
        return this;
    }

    /// <summary>
    /// Turns the hit collider on or off, so trigger entries can be allowed or blocked.
    /// </summary>
    public void Ready(bool bl)
    {
        if (hit_collider != null)
        {
            hit_collider.enabled = bl;
        }
    }

    public virtual void Init() 
    {
        // No isTrigger argument is passed, so the collider built here has isTrigger set to false.
        initColligeon(ref hit_collider, setting.hit_collidertype,
            setting.hit_collider_size_vector, setting.hit_collider_center_vector);


        //エフェクト読み込み
		if (!string.IsNullOrEmpty (setting.wait_effect)) {
			var fpb = new FactoryPrefabFromAssetBundle ();
			wait_effect_object = fpb.load (LoaderSetting.instance.setting_AssetBundleFilename.effect_asset, setting.wait_effect);
			FactoryPrefab.Create (wait_effect_object, gameObject);
		}

        //異常状態付与配列
        if(!string.IsNullOrEmpty(setting.abnormal))
        {
            abnormal = new CharacterCore.ADD_ABNORMAL_STATUS();
            abnormal.SetAddAbnormalStatusParam(gameObject,setting.abnormal);
        }

		// The setting stores the element as a number that is cast straight to the enum.
		mElement = (BattleDefine.ELEMENT_TYPE)setting.element;

        mVanishStartTime = setting.vanish_start_time;
        mVanishTime = setting.vanish_time;
    }

	public virtual void Execute()
    {
        Debug.Log("[gimmick] 2. Execute! {0} / {1}", name, GetType().ToString());
        // Cleared first so each execution sees only its own hits.
        hittarget.Clear();

        switch (setting.damage_collidertype)
        {
            case GimmickSetting.collidertype.capsule:
            case GimmickSetting.collidertype.sphere:
                // The cast starts at height -5 whatever the gimmick's height, and runs 10 units
                // upward with radius size.x. For a gimmick at (2,1,3) with no offset, it sweeps
                // from (2,-5,3) to (2,5,3).
                var center = transform.position + setting.damage_collider_center_vector;
                center.y = -5f;
                RaycastHit[] hits = Physics.SphereCastAll(center, setting.damage_collider_size_vector.x, transform.up, 10.0f);
                if (hits.Length > 0)
                {
                    Debug.Log("[gimmick] length : {0}", hits.Length);
                    foreach (RaycastHit hit in hits)
                    {
                        Debug.Log("   ...name:{0}", hit.collider.name);
                        AddHitTarget(hit.collider.gameObject);
                    }
                }
                break;
            // Box damage shapes run no scan, so GetHitTargets returns empty lists for them.
            case GimmickSetting.collidertype.box:
                break;

        }

        // An empty effect setting name falls back to the default name.
        ParticleController.View(gameObject, setting.damage_effect, string.IsNullOrEmpty(setting.damage_effect_settingname) ? GimmickSetting.damage_effect_settingname_default: setting.damage_effect_settingname);

        Debug.Log("[gimmick] 3. on trigger! {0} / {1}/ count:{2}", name, GetType().ToString(), hittarget.Count);
	}

    /// <summary>
    /// Sets the chain flag and disables the hit collider, then runs Execute after time through
    /// Invoke. Invoke finds the method by name, so renaming Execute stops chains.
    /// </summary>
    public virtual void ChainExecute(float time)
    {
        isChainExecute = true;
        ChangeEnable(false);
        Invoke("Execute", time);
    }

    /// <summary>
    /// Each hit collider becomes one entry, including this gimmick's own; an object with several
    /// colliders is added once per collider.
    /// </summary>
    protected void AddHitTarget(GameObject t)
    {
        var n = new GimmickHitTarget
        {
            gameObject = t,
            core = ObjectCharacterTemp.GetTemp<CharacterCore>(t),
            gimmick = ObjectCharacterTemp.GetTemp<IGimmickActionImplement>(t)
        }; n.setType();

        hittarget.Add(n);
    }
    /// <summary>
    /// 指定したタイプのターゲットをリストにして返す
    /// </summary>
    /// <returns></returns>
    protected List<GimmickHitTarget> GetHitTargets(GimmickHitTarget.targetType type)
    {
        // An empty scan gives a new empty list.
        if (hittarget.Count <= 0)
            return new List<GimmickHitTarget>();

        // Entries for this gimmick's own object are dropped, so it never damages or chains itself.
        return hittarget.Where(c => c.type == type && c.gameObject != gameObject).ToList();
    }

    [ContextMenu("Gimmick. OnTriggerEnter !") ]
    void OnTriggerEnter(Collider colli)
    {
        // Trigger entries are ignored while a skill is in use.
        if (!SystemBase<SkillDialogController>.Instance.use_skill)
        {
            Debug.Log("[gimmick] 1. .OnTriggerEnter {0}/ {1}", name, GetType().ToString());
            Execute();

        }
    }

	protected void ChangeEnable(bool bl)
    {
        if (hit_collider != null)
        {
            hit_collider.enabled = bl;
        }
    }

	/// <summary>
	/// The collider components are destroyed so no further triggers reach this gimmick. Items,
	/// detected by "Item" in the type name, leave ObjectGimmick's item registry. The object is only
	/// deactivated, after getDestroyTime.
	/// </summary>
	protected void Death()
    {
        if(hit_collider)
        {
            Destroy(hit_collider);
        }
        if (damage_collider)
        {
            Destroy(damage_collider);
        }
        if(setting.typeenum.ToString().Contains("Item"))
        {
            ObjectGimmick.RemoveItem(gameObject);
        }
        Invoke("toDestroy", setting.getDestroyTime);
        Debug.Log("[gimmick] 99. .Destroy {0}/ {1}/ {2}", name, GetType().ToString(), setting.getDestroyTime);
    }
    /// <summary>
    /// Called by name through Invoke from Death; it deactivates the object rather than destroying
    /// it.
    /// </summary>
    void toDestroy()
    {
        Debug.Log("[gimmick] 99. .toDestroy {0}/ {1}", name, GetType().ToString());
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Box uses the full size vector. Capsule takes its radius from x and its height from y, and
    /// sphere takes its radius from x. Any other type leaves the reference as it was.
    /// </summary>
    void initColligeon(ref Collider colligeon, GimmickSetting.collidertype type, Vector3 size, Vector3 center, bool isTrigger = false)
    {
        switch (type)
        {
            case GimmickSetting.collidertype.box:
                var boxcol = gameObject.AddComponent<BoxCollider>();
                boxcol.size = size;
                boxcol.center = center;
                colligeon = boxcol;
                break;
            case GimmickSetting.collidertype.capsule:
                CapsuleCollider capcol = gameObject.AddComponent<CapsuleCollider>();
                capcol.radius = size.x;
                capcol.height = size.y;
                capcol.center = center;
                colligeon = capcol;
                break;
            case GimmickSetting.collidertype.sphere:
                SphereCollider spherecol = gameObject.AddComponent<SphereCollider>();
                spherecol.radius = size.x;
                spherecol.center = center;
                colligeon = spherecol;
                break;
        }

        // isTrigger is applied to whatever collider the reference holds, including one that was
        // already assigned when the type matched no case.
        if (colligeon != null)
            colligeon.isTrigger = isTrigger;
    }

    /// <summary>
    /// Saves the object name as the key plus its position and rotation, for regumeCharacter to
    /// match on.
    /// </summary>
    public Savedata_QuestMainMenu_gimmickIni getSavedata_QuestMainMenu_GimmickIni()
    {
        var n = new Savedata_QuestMainMenu_gimmickIni();
        n.index = gameObject.name;
        n.position = transform.position;
        n.rotation = transform.rotation;
        return n;
    }

    /// <summary>
    /// Restores each object from the first saved entry with the same name. An object with no entry
    /// is treated as used up and goes through Death, so each object must carry this component.
    /// </summary>
    public static void regumeCharacter(GameObject[] characters, Savedata_QuestMainMenu_gimmickIni[] charaini)
    {
        foreach (var i in characters)
        {
            var d = i;
            var ini = charaini.Where(cc => cc.index == d.name).ToArray();
            if (ini != null && ini.Length > 0)
            {
                d.transform.position = ini[0].position;
                d.transform.rotation = ini[0].rotation;
                Debug.Log("[!] regume gimmick : {0}", d.name);
            }
            else
            {
                d.GetComponent<IGimmickActionImplement>().Death();
                Debug.Log("[!] regume death gimmick : {0}", d.name);
            }
        }
    }
}

/// <summary>
/// Serializable pair of lists, one of gimmicks and one of character cores.
/// </summary>
[System.Serializable]
public class GimmickDevelopStatus
{
    public List<IGimmickActionImplement> execute = new List<IGimmickActionImplement>();
    public List<CharacterCore> death = new List<CharacterCore>();
}
