/*
 * Drives a child Animator through bool parameters named after the types values, and can run a
 * callback once the animator settles. Each setBool overload sets every name in types to false
 * except the chosen one, through the base class. The callback overload starts a coroutine that
 * polls layer 0 until its state matches the loop or disable name built from AnimatorLayer and
 * AnimatorState, then runs the callback. The plain setBool(types) drops any pending callback and
 * stops that coroutine; with isAutoPlay it is called on Start and on each enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BRINENEX_Animator_Controll : BRINENEX_Animator_ControllBase {

    [SerializeField]
    public types AwakeType;
    public enum states{
        state_in,
        state_loop,
        state_out,
        state_disable,
    }

    public enum types{
        IN,
        OUT,
        VIEW,
        STOP,
    }

    public string AnimatorLayer = "Base Layer";
    /// <summary>
    /// Format pattern for state names: {0} receives a states value with its "state_" prefix
    /// removed, so state_loop gives "Window@loop".
    /// </summary>
    public string AnimatorState = "Window@{0}";
    public bool isAutoPlay = true;
    public string ParameterName = "IN";

    public bool isMecanimDisable{
        get{
            return isMecanim(states.state_disable);
        }
    }

    public bool isMecanimEnable{
        get{
            return isMecanim(states.state_loop);
        }
    }

    public bool isMecanim(states s) {
        if( anim == null ) return false;
        // Compares hashes of full paths: with the defaults, state_disable is hashed as "Base
        // Layer.Window@disable". Only layer 0 is checked, and a missing Animator reads as not in
        // the state.
        return anim.GetCurrentAnimatorStateInfo( 0 ).nameHash == Animator.StringToHash( string.Format( "{0}.{1}" ,AnimatorLayer , string.Format(AnimatorState, getState( s )) ) );
    }
    
    string getState(states s) {
        return s.ToString().Replace("state_", string.Empty);
    }

    void Start() {
        if (isAutoPlay) {
            setBool(AwakeType);
        }
    }

    void OnEnable() {
        if (isAutoPlay) {
            setBool(AwakeType);
        }
    }
        
    public void setBool( types t ) {
        boolCallBackAction = null;
        if (boolCallbackRoutine != null) {
            StopCoroutine(boolCallbackRoutine);
            boolCallbackRoutine = null;
            isMoveCallbackCoroutine = false;
        }
        setBool( t.ToString(), System.Enum.GetNames(typeof(types)) );
    }

    System.Action boolCallBackAction;
    IEnumerator boolCallbackRoutine;
    public bool isMoveCallbackCoroutine = false;
    public void setBool(types t, System.Action callback, bool changeactive = true) {
        // StartCoroutine needs an active GameObject, so the object is activated before the
        // parameters are set and the coroutine starts.
        this.gameObject.SetActive(true);
        setBool( t.ToString(), System.Enum.GetNames(typeof(types)) );
        // For OUT or STOP with changeactive, the object is deactivated before the callback runs.
        boolCallBackAction = delegate {
			if(changeactive) {
                if (t == types.OUT || t == types.STOP) {
					this.gameObject.SetActive( false );
                }
            }
            callback();
        };
        boolCallbackRoutine = setBoolCallback();
        StartCoroutine(boolCallbackRoutine);
    }

    IEnumerator setBoolCallback() {
        isMoveCallbackCoroutine = true;
        yield return true;
        // The first yield skips the frame in which the parameters were set; after that the loop
        // polls once per frame until the loop or disable state is reached.
        while (!(isMecanimDisable || isMecanimEnable)) {
            yield return true;
        }
        if (boolCallBackAction != null) {
            boolCallBackAction();
            boolCallBackAction = null;
        }
        isMoveCallbackCoroutine = false;
    }

    [ContextMenu("1.FREE INPUT PARAMETER")]
    void playParameterName() {
        setBool( ParameterName , System.Enum.GetNames(typeof(types)) );
    }   
    [ContextMenu("2.IN")]
    void playIN() {
        setBool( types.IN);
    }
    [ContextMenu("3.OUT")]
    void playOUT() {
        setBool( types.OUT);
    }
    [ContextMenu("4.VIEW")]
    void playVIEW() {
        setBool(types.VIEW);
    }

    [ContextMenu("5.STOP")]
    void playSTOP() {
        setBool( types.STOP );
    }

    [ContextMenu("6.CHECK STATE")]
    void getStateInstance() {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        Debug.Log("state :{0}", info.nameHash);
    }
}
