/*
 * Base for the animator controllers: forwards bool, integer and float parameters to the first
 * Animator on this object or its children, calling LPDNGUI.UIPanelStatic with false before each
 * change.
 */
using UnityEngine;

public class BRINENEX_Animator_ControllBase : MonoBehaviour
{
    
	[SerializeField]
	string setBoolName;

    protected Animator anim
    {
        get
        {
            return gameObject.GetComponentInChildren<Animator>();
        }
    }

    public void setBool(string name, string[] typelist)
    {
        setBoolName = name;
        LPDNGUI.UIPanelStatic(gameObject, false);
        if (anim == null) return;
        // Every name in typelist is written, true only where it equals name; a name missing from
        // the list clears all of them.
        foreach (string t in typelist)
        {
            anim.SetBool(t, (name == t));
        }
    }

	public void SetInteger(int id, int val)
    {
        LPDNGUI.UIPanelStatic(gameObject, false);
        if (anim == null) return;
		anim.SetInteger(id, val);
    }
	
	public void SetFloat(int id, int val)
    {
        LPDNGUI.UIPanelStatic(gameObject, false);
        if (anim == null) return;
		anim.SetFloat(id, val);
    }
}
