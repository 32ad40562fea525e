/*
 * Sets the bool parameters of a character's Animator, applying AwakeType on Start and on every
 * enable. Bools are written only for the names in types_send, which lacks normal, so choosing
 * normal sets every one of them to false. The context-menu entries let each order or
 * damage_indication be triggered from the Inspector.
 */
using UnityEngine;

public class BRINENEX_Animator_Controll_Character : BRINENEX_Animator_ControllBase {

	[SerializeField]
    public types AwakeType;
    public enum types{
        normal,
        order01,
        order02,
        order03,
        order04,
        order05,
        damage_indication,
    }

    public enum types_send {
        order01,
        order02,
        order03,
        order04,
        order05,
        damage_indication,
    }
    
    /// <summary>
    /// Free-form name for the first context-menu entry; a name outside types_send also clears all
    /// bools.
    /// </summary>
    public string ParameterName = "IN";
    
    void Start() {
        setBool(AwakeType);
    }

    void OnEnable() {
        setBool(AwakeType);
    }

    public void setBool(types t) {
        setBool(t.ToString(), System.Enum.GetNames(typeof(types_send)));
    }

    [ContextMenu("FREE INPUT PARAMETER")]
    void playParameterName() {
        setBool(ParameterName, System.Enum.GetNames(typeof(types_send)));
    }
    
    [ContextMenu("order01")]
    void order01() {
        setBool(types.order01);
    }
    
    [ContextMenu("order02")]
    void order02() {
        setBool(types.order02);
    }
    
    [ContextMenu("order03")]
    void order03() {
        setBool(types.order03);
    }
    
    [ContextMenu("order04")]
    void order04() {
        setBool(types.order04);
    }
    
    [ContextMenu("order05")]
    void order05() {
        setBool(types.order05);
    }
    
    [ContextMenu("damage_indication")]
    void damage_indication() {
        setBool(types.damage_indication);
    }

    [ContextMenu("7.CHECK STATE")]
    void getStateInstance() {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        Debug.Log("state :{0}", info.nameHash);
    }
}
