/*
 * Plays an IN or OUT bool transition on a child Animator and can run a callback once layer 0
 * reaches its loop or disable state. AwakeType, OUT by default, is applied as soon as the object
 * wakes and again each time it is enabled. The callback overload activates the object, sets the
 * bools and starts a polling coroutine; the plain overload clears any pending callback and stops
 * that coroutine, which therefore also happens on every OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Same wait-for-loop-or-disable callback scheme as BRINENEX_Animator_Controll, limited to IN and
/// OUT and applied from Awake instead of Start.
/// </summary>
public class BRINENEX_Animator_Controll_PlayerGuide : BRINENEX_Animator_ControllBase {

    [SerializeField]
    public types AwakeType = types.OUT;
    public enum states{
        state_in,
        state_loop,
        state_out,
        state_disable,
    }

    public enum types{
        IN,
        OUT,
    }

    public string AnimatorLayer = "Base Layer";
    public string AnimatorState = "Window@{0}";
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
        // With the defaults, state_loop is compared against the hash of "Base Layer.Window@loop";
        // without an Animator the result is false.
        return anim.GetCurrentAnimatorStateInfo( 0 ).nameHash == Animator.StringToHash( string.Format( "{0}.{1}" ,AnimatorLayer , string.Format(AnimatorState, getState( s )) ) );
    }
    
    string getState(states s) {
        return s.ToString().Replace("state_", string.Empty);
    }

    void Awake() {
        setBool(AwakeType);
    }

    void OnEnable() {
        setBool(AwakeType);
    }
        
    public void setBool( types t ) {
        // A pending callback is dropped, not run, when a plain IN or OUT request arrives.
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
        this.gameObject.SetActive(true);
        setBool( t.ToString(), System.Enum.GetNames(typeof(types)) );
        boolCallBackAction = delegate {
			// Only OUT deactivates the object, and only when changeactive is true; the callback
			// runs either way.
			if(changeactive && t == types.OUT) {
					this.gameObject.SetActive( false );
            }
            callback();
        };
        boolCallbackRoutine = setBoolCallback();
        StartCoroutine(boolCallbackRoutine);
    }

    IEnumerator setBoolCallback() {
        isMoveCallbackCoroutine = true;
        yield return true;
        // Polled once per frame after skipping the first; ends when the state is loop or disable.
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
        setBool( types.IN );
    }
    [ContextMenu("3.OUT")]
    void playOUT() {
        setBool( types.OUT );
    }
    
    [ContextMenu("6.CHECK STATE")]
    void getStateInstance() {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        Debug.Log("state :{0}", info.nameHash);
    }
}
