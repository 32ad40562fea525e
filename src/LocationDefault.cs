/*
 * Base for location components that ties a save, optional extra components and a message table
 * into the AutoComponent steps. The pre-action creates a SaveGame named after the object and adds
 * each component type from the user collection. The pre-action counts as finished once that
 * collection reports done, or at once when there is none. The post-action may start the player
 * guide, then sets the message table for T, then calls the base.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public abstract class LocationDefault<T> : LocationEntityBase<T> where T : class
{
	protected LocationDefault() : base () { }

	// save datenya
	protected virtual string getSaveDataVersion() { return LoaderSetting.instance.SAVEGAME_VERSION; }
	protected SaveGame save_instance { get; private set; }

	public static SaveGame getSaveInstance() {
		// The cast gives null when the instance is not a LocationDefault<T>, and null is then
		// returned.
		var inst = getInstance () as LocationDefault<T>;
		return inst == null ? null : inst.save_instance;
	}

	public override string AutoComponentName ()
	{
		return name;
	}

	public virtual void setMessageTable () {
		// Uses T's full type name: for T = Game.Home the table key is Game.Home.
		Messagetable = Messages.table( typeof(T).ToString() );
	}

	
	public override void AutoComponentPreAction ()
	{
		// Created before the collection's components are added and before the base pre-action
		// runs.
		save_instance = new SaveGame (name, getSaveDataVersion ());

		var lscollection = getLSUserCollectionClass ();
		if ( lscollection != null ) {
			foreach ( var c in lscollection.List () ) {
				gameObject.AddComponent( c );
			}
		}

		base.AutoComponentPreAction ();

	}
	public override bool AutoComponentPreActionFinished ()
	{
		var lscollection = getLSUserCollectionClass ();
		return lscollection == null || lscollection.isFinished ();
	}

	public override void AutoComponentPostAction ()
	{
		if ( isGuideSafeLocation () ) {
			Debug.Log ("<color=#ff0000>check CallPlayerGuide @ {0}</color>", GetType());
			APEvent_PlayerGuide.CallPlayerGuide (this);
		}

		setMessageTable ();
		base.AutoComponentPostAction ();
	}

	/// <summary>
	/// ロケーションから使われるロードUserCollectionタイプ取得
	/// </summary>
	/// <returns>ロードユーザーコレクションタイプ</returns>
	protected virtual ILoadStreamUserCollection<T> getLSUserCollectionClass ()
	{
		return null;
	}

	/// <summary>
	/// ガイド有効範囲ロケーションの確認
	/// </summary>
	/// <returns>ガイド有効範囲ロケーションの場合はtrue</returns>
	private bool isGuideSafeLocation () {
		// Uses an exact type match, so a subclass of a listed type is not excluded. An empty
		// component name also prevents the guide call.
		return !string.IsNullOrEmpty (AutoComponentName ()) && LoaderSetting.playerguide_whitelist.Where ( c => c == GetType () ).Count () == 0;
	}


}
