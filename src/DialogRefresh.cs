/*
 * Keeps the UIPanel on this GameObject marked dirty so it gets rebuilt: every frame from Update,
 * and a fixed number of times from the coroutine.
 */
using UnityEngine;
using System.Collections;

public class DialogRefresh : MonoBehaviour {

    private UIPanel m_panel;
    public static readonly int max_count = 5;
    public static readonly float wait_second = 0.5f;

    void Start () {
        m_panel = gameObject.GetComponent<UIPanel>();
    
    }
    
    void Update () {
    
        if (m_panel != null)
        {
            m_panel.SetDirty();
        }
    }

    private IEnumerator RefreshCorutine()
    {
        int count = 0;
    
        while (true)
        {
            // With max_count 5, the panel is dirtied six times (count 0 to 5), half a second
            // apart.
            if (count > max_count)
            {
                break;
            }
            m_panel.SetDirty();
            yield return new WaitForSeconds(wait_second);
            count++;
        }
    }
}
