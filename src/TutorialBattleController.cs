/*
 * Holds the flags for the battle lock-on tutorial steps and the gates that input code queries
 * while they run. Each step goes Start, then Check calls from the touch-marker code, then End.
 * Start sets the step flag and mIsNotInput. Check records whether the current drag satisfies the
 * step. End advances the guide page and clears the step flag, but only if the step was started
 * and, for the weak and resist steps, the last check was true.
 */
using UnityEngine;

public class TutorialBattleController : SystemBase<TutorialBattleController>
{
    //
    // UT系メンバ
    //
    public bool mLockOnStart = false;
    public bool mLockOnWeakStart = false;
    public bool mLockOnResistStart = false;
    //
    // UTから参照されるメンバ 
    // 
    private bool mSkillRangeInEnemy = false;
    private bool mSkillCallOk = false;
    private bool mLockOnWeakCheck = false;
    private bool mLockOnResistCheck = false;
    private CharacterCore mLockOnResistPlayerCore = null;
    private int mCallSkillCount = 0;
    private bool mLockOnEnd = false;
    private bool mLockOnWeakEnd = false;
    private bool mLockOnResistEnd = false;
    private bool mIsNotTap = false;
    private bool mIsNotInput = false;

    //===========================
    // UTからアクセスするアクセサ
    //===========================
    public bool SkillRangeInEnemy 
    { 
        get { return mSkillRangeInEnemy; }
        set { mSkillRangeInEnemy = value; }
    }
    public bool SkillCallOk
    {
        get { return mSkillCallOk; }
        set { mSkillCallOk = value; }
    }
    public bool LockOnWeakStart
    {
        get { return mLockOnWeakStart; }
    }
    public bool LockOnResistStart
    {
        get { return mLockOnResistStart; }
    }
    public bool IsNotTap
    {
        get { return mIsNotTap; }
        set { mIsNotTap = value; }
    }
    public bool IsNotInput
    {
        get { return mIsNotInput; }
        set { mIsNotInput = value; }
    }

    void Awake()
    {
    
    }

    void Start()
    {
        
    }

    //=====================================================
    // チュートリアルシステムで外部参照するAPI公開メソッド
    //=====================================================
    public bool IsLockOnTutorial()
    {
        if(mLockOnStart || mLockOnWeakStart || mLockOnResistStart)
        {
            return true;
        }
        return false;
    }
    public bool IsLockOnFirstTutorial()
    {
        if(mLockOnStart)
        {
            return true;
        }
        return false;
    }
    //=================
    // LockOnTutorial
    //=================
    public void StartLockOnTutorial()
    {
        mLockOnStart = true;
        mIsNotInput = true;
    }

    /// <summary>
    /// Has no effect unless the first lock-on step is running; once it ends, mIsNotTap makes
    /// CheckTouchChar refuse every tap.
    /// </summary>
    public void EndLockOnTutorial()
    {
        if(! mLockOnStart)
        {
            return;
        }
        APEvent_PlayerGuide.Touch2NextPage();
        mLockOnStart = false;
        
        mLockOnEnd = true;
        mIsNotTap = true;
    }

    public void StartLockOnWeakTutorial()
    {
        mLockOnWeakStart = true;
        mIsNotInput = true;
    }
    public void CheckLockOnWeakTutorial(bool is_check)
    {
        mLockOnWeakCheck = is_check;
    }
    public void EndLockOnWeakTutorial()
    {
        if(! mLockOnWeakStart)
        {
            return;
        }

        // Completes only if the last CheckLockOnWeakTutorial call passed true; NonDragEnemy resets
        // that flag to false when the drag leaves the enemy.
        if (!mLockOnWeakCheck)
        {
            return;
        }
        APEvent_PlayerGuide.Touch2NextPage();
        mLockOnWeakStart = false;
        mLockOnWeakCheck = false;
        mLockOnWeakEnd = true;
        mIsNotTap = true;
    }

    public void StartLockOnResistTutorial()
    {
        mLockOnResistStart = true;
        mIsNotInput = true;
    }
    public void CheckLockOnResistTutorial(bool is_check,CharacterCore playeCore)
    {
        mLockOnResistCheck = is_check;
        mLockOnResistPlayerCore = playeCore;

    }
    public void EndLockOnResistTutorial()
    {
        if(! mLockOnResistStart)
        {
            return;
        }

        if (!mLockOnResistCheck)
        {
            return;
        }
        
        APEvent_PlayerGuide.Touch2NextPage();
        mLockOnResistStart = false;
        mLockOnResistCheck = false;
        mLockOnResistEnd = true;

        // Needs CheckLockOnResistTutorial to have stored a player core; that character's movement
        // is stopped and the reference dropped. Unlike the other End methods, this one leaves
        // mIsNotTap unchanged.
        mLockOnResistPlayerCore.MoveStop();
        mLockOnResistPlayerCore = null;
    }

    public bool CheckTouchChar(GameObject TouchChar)
    {
        // After the first or weak step has ended, every tap is refused; with no step running,
        // every character is accepted.
        if (mIsNotTap)
        {
            return false;
        }

        if(!mLockOnStart && !mLockOnWeakStart && !mLockOnResistStart)
        {
            return true;
        }

        if(mLockOnStart || mLockOnWeakStart)
        {
            // During the first or weak step only a character named "1" is accepted, and during the
            // resist step only one named "3".
            if(TouchChar.name.Equals("1"))
            {
                return true;
            }
        }

        if (mLockOnResistStart)
        {
            if (TouchChar.name.Equals("3"))
            {
                return true;
            }
        }
        return false;
    }

    public void CallSkill()
    {
        mCallSkillCount++;
    }

    public bool CheckFirstCallSkill()
    {
        // True until CallSkill has been called once.
        return (mCallSkillCount < 1);
    }
}
