using UnityEngine;

/// <summary>
/// Battle clock that only advances while Is_Character_Acting is true and a battle is running.
/// </summary>
public class TimeController : SystemBase<TimeController> {
    float mGameTime = 0;
    public float GameTime { 
        get { 
            return this.mGameTime;
        }
    }

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //　演出時間停止
        if (APEvent_QuestMainMenu.Is_Character_Acting == false)
        {
            return;
        }

        if (!LocationEntityBase<QuestMainMenu>.getInstance().isBattle)
        {
            return;
        }

        //チェイン
        if (ChainController.Instance.ChainClearTime > 0)
        {
            // The chain is cleared once battle time passes its deadline; a deadline of 0 or less
            // means no chain is pending.
            if (this.mGameTime > ChainController.Instance.ChainClearTime)
            {
                ChainController.Instance.ClearChain();
            }
        }
        this.mGameTime += Time.deltaTime;
    }

    public float GetBattleDeltaTime() {
        if (APEvent_QuestMainMenu.Is_Character_Acting == false) {
            return 0; 
        }

        if (!LocationEntityBase<QuestMainMenu>.getInstance().isBattle) {
            return 0;
        }
        
        // Unlike Update, a tutorial lock also stops delta time here, so GameTime can keep running
        // while callers see 0.
        if (SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.IsLockOnTutorial()) {
            return 0;
        }

        return Time.deltaTime;
    }

}
