/*
 * Scales X and Z by the given factor and tiles the main texture by the same factor with zero
 * offset.
 */
using UnityEngine;

public class BRINENEX_TextureTiling : MonoBehaviour
{

    public Vector2 m_setscale = Vector2.one;

    void Awake ()
    {

        Set (m_setscale);
    }

    public void Set (Vector2 scale)
    {
        m_setscale = scale;

        transform.localScale = new Vector3 (scale.x, 1f, scale.y);
        // Accessing renderer.material gives this object its own material instance.
        gameObject.renderer.material.mainTextureScale = scale;
        gameObject.renderer.material.mainTextureOffset = Vector2.zero;
    }
}
