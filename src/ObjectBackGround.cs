/*
 * Keeps a static handle to the background sprite renderer and swaps its sprite from an asset
 * bundle. Awake removes child colliders when the location is a VSequence and registers the
 * instance only if a SpriteRenderer exists; OnDestroy clears it. ChangeBackGround runs a coroutine
 * on the BackGroundFrame that waits until an instance exists, then loads the named sprite unless
 * that pair is already shown.
 */
using System.Collections;
using UnityEngine;

public class ObjectBackGround : MonoBehaviour {

	public static ObjectBackGround 	instance = null;
	private SpriteRenderer			m_sprite_render;
	private string					m_render_name;
	private string					m_assetbundle_name;

	/// <summary>
	/// Awake はプレファブが生成されたときに必ず呼び出される.
	/// </summary>
	void Awake(){
		Debug.Log("LoadUri.getLocation(gameObject).GetType()  {0}", LoadUri.getLocation(gameObject).GetType());
		// The check compares the exact type, so a subclass of VSequence keeps its colliders.
		if(LoadUri.getLocation(gameObject).GetType() == typeof(VSequence)) {
			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
			foreach(Collider c in colliders) {
				Destroy(c);
			}
		}
		m_sprite_render = gameObject.GetComponent<SpriteRenderer>();
		if( null == m_sprite_render ){
			return;
		}
		// Only the sprite name is recorded here; the bundle name stays null, so the first change
		// request always loads.
		m_render_name = m_sprite_render.sprite.name;
		instance = this;
        Debug.Log("### Assign Instance at {0}", this);
    }

	/// <summary>
	/// OnDestroy はプレファブが削除されるときに必ず呼び出される.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// background更新.
	/// </summary>
	/// <param name="assetbundle_name">asset file.(.unity3d)</param>
	/// <param name="render_name">asset name.(.sprite)</param>
	public static void ChangeBackGround( string assetbundle_name, string render_name )
	{
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine( setSprite( assetbundle_name, render_name ) );
	}

    public static IEnumerator setSprite(string assetbundle_name, string render_name) {
		while( null == ObjectBackGround.instance ) {
			// Yields one frame at a time, with no limit, until an Awake registers an instance.
			yield return true;
		}
		instance._ChangeBackGround( assetbundle_name, render_name );
	}

	/// <summary>
	/// background更新.
	/// </summary>
	/// <param name="assetbundle_name">asset file.(.unity3d)</param>
	/// <param name="render_name">asset name.(.sprite)</param>
	void _ChangeBackGround( string assetbundle_name, string render_name )
	{
		// Before the first load both names are not yet stored, so the null and same-name checks
		// below are skipped.
		if( null != m_assetbundle_name && null != m_render_name ){
			// A null argument or the same bundle and sprite names skip the change.
			if( null == assetbundle_name || null == render_name ){
				return;
			}
			if( m_assetbundle_name.Equals( assetbundle_name ) && m_render_name.Equals( render_name ) ){
				return;
			}
		}

		Debug.Log( "### Change BackGround from {0} to {1}", assetbundle_name, render_name );
		FactoryAssetFromAssetBundle<Sprite>	factory = new FactoryAssetFromAssetBundle<Sprite>();
		Sprite								sprite_new = factory.load( assetbundle_name, render_name );
		m_sprite_render.sprite = sprite_new;
		Debug.Log( "### m_sprite {0}", sprite_new );
		// Both names are stored so a later request for the same bundle and sprite returns early.
		m_assetbundle_name	= assetbundle_name;
		m_render_name 		= render_name;
	}
}
