/*
 * Keeps the one live banner handler in a static field, set in Awake and cleared in OnDestroy, and
 * lets callers refresh its UIScrollView position after a delay.
 */
using UnityEngine;
using System.Collections;

public class LobbyHomeBannerHundler : MonoBehaviour {

    public static LobbyHomeBannerHundler instance = null;
    UIScrollView m_scrollview;
    public UIScrollView scrollview {
        get
        {
            if (m_scrollview == null)
                m_scrollview = instance.gameObject.GetComponent<UIScrollView>();
            return m_scrollview;
        }
    }
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
	
	public void UpdateScrollView()
    {
        if(instance != null && scrollview != null)
            instance.StartCoroutine(UpdateScrollViewCorutine());
    }

    /// <summary>
    /// Waits Define._update_scrollbar_waittime seconds before UpdatePosition; the scroll view
    /// component is looked up once on the instance and then cached.
    /// </summary>
    IEnumerator UpdateScrollViewCorutine()
    {
        yield return new WaitForSeconds(Define._update_scrollbar_waittime);
        scrollview.UpdatePosition();
    }
}
