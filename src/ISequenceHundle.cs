/*
 * Turns each script step, a UriElement whose seq string names an act, into a handler object, and
 * keeps the table of scene objects that handlers act on. factoryOfSequence parses the act and
 * picks the subclass. The base constructor records the start time and at once starts the
 * subclass's View coroutine on the owner, so building a handler is what runs it. Target objects
 * are registered by setCharaceter (the attach handler does so in postVALVORIA) in the characters
 * table of the VSequence instance and fetched back by category key. Static helpers build close,
 * exit and fade handlers directly for flow changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * シーケンスはここで処理する。
 * 一貫性は考えない。
 * 
 */

//BaseInterface ISequenceHundle
public abstract class ISequenceHundle {

	/// <summary>
	/// アクション名
	/// 一致する文字列を付けたゲームオブジェクトを対象
	/// </summary>
	public enum act {
		// exit / 終了演出
		exit,
		// initial / 初期化する utfの後
		initial,
		// close / 終了する 全体
		close,
		// wait / 待機
		wait,
		// 行動開始
		action,
		// ゲームオブジェクトの取得
		attach,
		// 画面をフェードイン
		fadein,
		// 画面をフェードアウト
		fadeout,
		// テキスト更新
		text,
		// 中断
		none,
		// 揺らす
		shake,

		active,
		rest,
		flash,
		eyecatch,
	}
	public UriElement element ;
	public MonoBehaviour owner { get; set;}
	/// <summary>
	/// Parsed again from element on every read, so changing element.seq changes this value.
	/// </summary>
	public ISequenceHundle.act seq { get { return getSeq(element);}}
	public float starttime;
	public bool touched ;
	public UILabel next;
	
	
	/// <summary>
	/// Unity runs a newly started coroutine up to its first yield at once, so View begins inside
	/// this constructor. A handler whose View ends in yield break without yielding has done all of
	/// its work by the time the constructor returns. Field initializers of the subclass are already
	/// set by then, but anything set in a subclass constructor body is not.
	/// </summary>
	public ISequenceHundle(MonoBehaviour from, UriElement item) {
		owner = from;
		this.element = item;
		this.starttime = Time.time;
		owner.StartCoroutine (View ());
	}
	
	/// <summary>
	/// fadein and fadeout share SequenceHundleFade, which reads the direction back from element.
	/// active and rest share SequenceHundleActive in the same way. none gives the default handler,
	/// whose View does nothing and whose isFinish is true.
	/// </summary>
	public static ISequenceHundle factoryOfSequence(MonoBehaviour from,UriElement item) {
		ISequenceHundle ret = null;
		switch(getSeq(item)) {
		default:
			ret = new SequenceHundleDefault(from,item);
			break;
		case act.action:
			ret = new SequenceHundleAction(from,item);
			break;
		case act.shake:
			ret = new SequenceHundleShake(from,item);
			break;
		case act.attach:
			ret = new SequenceHundleAttach(from,item);
			break;
		case act.exit:
			ret = new SequenceHundleExit(from,item);
			break;
		case act.fadein:
			ret = new SequenceHundleFade (from,item);
			break;
		case act.fadeout:
			ret = new SequenceHundleFade (from,item);
			break;
		case act.none:
			ret = new SequenceHundleDefault(from,item);
			break;
		case act.initial:
			ret = new SequenceHundleSetupInitialize(from,item);
			break;
		case act.close:
			ret = new SequenceHundleSetupClose(from,item);
			break;
		case act.text:
			ret = new SequenceHundleText(from,item);
			break;
		case act.wait:
			ret = new SequenceHundleWait(from,item);
			break;

		case act.active:
			ret = new SequenceHundleActive(from,item);
			break;
		case act.rest:
			ret = new SequenceHundleActive(from,item);
			break;
		case act.flash:
			ret = new SequenceHundleFlash(from,item);
			break;
		case act.eyecatch:
			ret = new SequenceHundleEyecatch(from,item);
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// Matches item.seq against the names of act; several handlers call it again to choose between
	/// their two modes.
	/// </summary>
	public static ISequenceHundle.act getSeq(UriElement item) {
		return MyRefretion.parseEnum<ISequenceHundle.act>(item.seq);
	}
	
	/// <returns>The character.</returns>
	/// <param name="item">Item.</param>
	public static GameObject getCharacter( UriElement item) {
		GameObject ret = null;
		if (getSeq(item) == act.text) {
			ret = _getCharacter(chara_categ.message, item);
		}else if (getSeq(item) == act.fadein || getSeq(item) == act.fadeout) {
		}else if (getSeq(item) == act.action) {
			ret = _getCharacter(chara_categ.chara,item);
		}else if (getSeq(item) == act.shake) {
			ret = _getCharacter(chara_categ.chara,item);
		}else if (getSeq(item) == act.active) {
			ret = _getCharacter(chara_categ.chara,item);
		}else if (getSeq(item) == act.rest) {
			ret = _getCharacter(chara_categ.chara,item);
		}else if (getSeq(item) == act.flash) {
			ret = _getCharacter(chara_categ.chara,item);
		}
		return ret;
	}
	/// <summary>
	/// キャラクターカテゴリを指定して取り出す
	/// </summary>
	/// <returns>The character.</returns>
	/// <param name="type">Type.</param>
	public static GameObject getCharacter( chara_categ type) {
		return _getCharacter(type);
	}

	
	/// <summary>
	/// Returns null when there is no VSequence instance or when nothing is registered under the
	/// key.
	/// </summary>
	private static GameObject _getCharacter( chara_categ type, UriElement item = null) {
		GameObject ret = null;
		var key = _getCharacterKeyname(type, item==null?null : item.name);
		if (LocationEntityBase<VSequence>.getInstance() != null) {
			LocationEntityBase<VSequence>.getInstance().characters.TryGetValue(key,out ret);
		}
		
		return ret;
	}
	/// <summary>
	/// Only chara keys carry a name: chara with the name hero gives "chara@hero", while message
	/// gives "message" whatever the name, so each other category holds one object.
	/// </summary>
	private static string _getCharacterKeyname( chara_categ type,string name) {
		string ret = null;
		switch (type) {
		default :
			ret = type.ToString();
			break;
		case chara_categ.chara:
			ret = string.Format("{0}@{1}", type.ToString(), name);
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// キャラクターカテゴリを指定
	/// </summary>
	/// <param name="categ">Categ.</param>
	/// <param name="item">Item.</param>
	/// <param name="go">Go.</param>
	public static void setCharaceter( chara_categ categ, UriElement item, GameObject go) {
		if (LocationEntityBase<VSequence>.getInstance () == null) {
			return ;
		}
		var key = _getCharacterKeyname(categ, item.name);
		LocationEntityBase<VSequence>.getInstance ().characters [key] = go;
		
		UILabel ul;
		
		// Categories that carry a label start with empty text. The log window's label is also
		// handed to the log panel, and the next icon starts hidden.
		switch (categ) {
		default:
		case chara_categ.eyecatch:
			break;
		case chara_categ.message:
			ul = go.GetComponentInChildren<UILabel>();
			ul.text = null;
			break;
		case chara_categ.playername:
			ul = go.GetComponentInChildren<UILabel>();
			ul.text = null;
			break;
		case chara_categ.logwindow:
			ul = go.GetComponentInChildren<UILabel>();
			ul.text = null;
			SequenceLogPanelController.getInstance().logmessage = ul;
			break;
		case chara_categ.nexticon:
			NGUITools.SetActive(go, false);
			break;
		}
		
	}
	
	
	public enum chara_categ {
		playername,message,skip ,chara,logbutton,logwindow, nexticon, eyecatch
	} 
	

	/// <summary>
	/// 固有モデルデータを解釈し、 ISequenceHundle をアタッチする。
	/// </summary>
	/// <returns>The f.</returns>
	/// <param name="valvoria">Valvoria.</param>
	public abstract ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria);	
	
	
	#region 終了処理
	public abstract void close();
	public abstract bool isFinish();
	#endregion
	
	/// <summary>
	/// view 
	/// </summary>
	public abstract IEnumerator View();
	/// <summary>
	/// Builds the object indexed as initial on the VSequence game object; a VSequence instance must
	/// exist.
	/// </summary>
	protected void call_Sequence_Initialize(){
		Debug.Log("call_Sequence_Initialize");
		LoaderAttatch.CreateAutoComponentObjectFromIndex(LocationEntityBase<VSequence>.getInstance().gameObject, ISequenceHundle.act.initial.ToString());
	}
	protected void call_Sequence_Close(){
		LoaderAttatch.CreateAutoComponentObjectFromIndex(LocationEntityBase<VSequence>.getInstance().gameObject, ISequenceHundle.act.close.ToString());
	}

	/// <summary>
	/// Building the close handler starts its View on the VSequence instance, which runs the whole
	/// close sequence; the element carries only a name.
	/// </summary>
	public static void executeSkip() {
		Debug.Log("call executeSkip");
		new SequenceHundleSetupClose(LocationEntityBase<VSequence>.getInstance(), new UriElement{name = "executeSkip"});
	}


	protected static void toExit() {
		Debug.Log("call toExit");
		new SequenceHundleExit(LocationEntityBase<VSequence>.getInstance(), new UriElement{name = "toExit"});
	}
	
	/// <summary>
	/// seq is set so the fade handler picks fade-in; it runs on the BackGroundFrame instance over t
	/// seconds.
	/// </summary>
	protected static void toFadein(float t) {
		new SequenceHundleFade (LocationEntityBase<BackGroundFrame>.getInstance(), new UriElement{seq_time=t,seq=act.fadein.ToString()});
	}
	
	protected static void toFadeout(float t) {
		new SequenceHundleFade (LocationEntityBase<BackGroundFrame>.getInstance(), new UriElement{seq_time=t,seq=act.fadeout.ToString()});
	}
}
