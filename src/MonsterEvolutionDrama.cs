/*
 * Plays the evolution cut-in. Awake finds a child named chara, and the root hands in the model and
 * the skip touch. Update ends the drama after _end_time seconds, 3.5 by default; a touch ends it
 * once some time has passed. Ending sends GoToResult to the root by message and destroys this
 * object.
 */
using Monster;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonsterEvolutionDrama : MonoBehaviour
{
	private float _elapsed = 0;
	[SerializeField]
	private float _end_time = 3.5f;

	private MonsterEvolution evolutionRoot;
	private Transform chara;

	// MstDefinesを取得(MonoBehaviour)
	protected MstDefines mstDefines
	{
		get
		{
			return MstDefinesGetter.GetCommon();
		}
	}

	/// <summary>
	/// モデルのセット
	/// </summary>
	public void SetCharaModel( GameObject charaModel )
	{
		if( chara != null )
		{
			charaModel.transform.parent = chara;
			charaModel.transform.localPosition = Vector3.zero;
			charaModel.transform.localRotation = Quaternion.identity;
			charaModel.transform.localScale = Vector3.one;
		}
		else
		{
			// Without a chara mount, the model is destroyed instead of being shown.
			Destroy( charaModel );
		}
	}

	/// <summary>
	/// ドラマ受け取り
	/// </summary>
	public void SetReceiver(MonsterEvolution root, UITouchResponse skipTouch)
	{
		evolutionRoot = root;
		skipTouch.SetTouchAction( OnDramaSkip );
	}

	private void Awake()
	{
		this._elapsed = 0;

		List<Transform> children = gameObject.GetComponentsInChildren<Transform>(true).ToList();
		chara = children.Find( c => c.name == "chara" );
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		this._elapsed += Time.deltaTime;
		if ( _end_time <= this._elapsed )
		{
			OnDramaEnd();
		}
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// スキップ
	/// </summary>
	private void OnDramaSkip()
	{
		// Ignores a touch that arrives before any frame time has gone by.
		if( 0f < _elapsed ) OnDramaEnd();
	}

	/// <summary>
	/// 終わった時
	/// </summary>
	private void OnDramaEnd()
	{
		// SendMessage reaches GoToResult even though that method is private.
		evolutionRoot.SendMessage( "GoToResult" );
		Destroy( gameObject );
	}

}
