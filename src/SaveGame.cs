/*
 * Saves one object per type as encrypted XML text files under the app files directory and keeps
 * the last stored object per type in memory. Store updates the cache at once and writes on a
 * background thread: the object is serialized, encrypted with save_key_name, wrapped, serialized
 * again and written as text. Delete raises a per-type generation counter so that writes queued
 * earlier skip themselves, then removes the file and the cache entry. Paths are built from hashes
 * of the version and class, the key name and the stored type, under a release or target-name
 * folder. SaveGameList stores a typed list as JSON inside one such object.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;

public partial class SaveGame
{
	public string save_key_name { get; set;}
	/// <summary>
	/// The setter keeps the bare hashed folder; reads add the optional KT. prefix and a parent
	/// folder, release for release builds and otherwise the current URL target name, so a target
	/// named A gives A/KT.&lt;hash&gt;.
	/// </summary>
	public string directory {
		get{
			string d = isUSE_GARRIREX_KTID? "KT."+_directory : _directory;
			if(! isRelease) {
				d = string.Format("{0}/{1}",urltargetCurrentName,d);
			}else{
				d = string.Format("{0}/{1}","release",d);
			}
			return d;
		}
		set{ _directory = value;}
	}
	bool isUSE_GARRIREX_KTID;
	bool isRelease;
	string urltargetCurrentName;
	string _directory;
	
	/// <summary>
	/// The folder hash input is the version tag plus the class name; a plain SaveGame with no
	/// version hashes "v_SaveGame".
	/// </summary>
	public SaveGame(string _save_key_name, string _version = null){
		save_key_name = _save_key_name;
		directory = LoaderSetting_Method.getHash(getVersionString(_version) + GetType().ToString());
		
		// These settings are read once here, so every path this object builds keeps them for its
		// whole life.
		isUSE_GARRIREX_KTID = LoaderSetting.instance!=null && LoaderSetting.instance.USE_GARRIREX_KTID;
		this.isRelease = LoaderSetting_Method.urltarget_instance.isRelease;
		this.urltargetCurrentName = LoaderSetting_Method.urltarget_instance.CurrentName;
	}

	// セーブパスフォーマット
	private static readonly string SAVE_PATH_FORMAT = "{0}/{1}";
	// データパスフォーマット.
	private static readonly string DATA_PATH_FORMAT = ("{0}/{1}/{2}.{3}.xml");
	
	//----------------------------------------
	// 非公開変数.
	private ISaveSerializer serializer = new SaveSerializerXML();
	/// <summary>
	/// Keyed by stored type, so only one object per type is held; Store fills it before the file
	/// has been written.
	/// </summary>
	private Dictionary<Type, object> cache = new Dictionary<Type, object>();
	// Counts deletes per stored type, so a write queued before a delete is dropped.
	private Dictionary<Type, int> deleteGeneration = new Dictionary<Type, int>();

	/// <summary>
	/// A type that was never deleted has generation 0.
	/// </summary>
	private int getDeleteGeneration(Type tp){
		lock (deleteGeneration) {
			int g;
			deleteGeneration.TryGetValue(tp, out g);
			return g;
		}
	}

	//----------------------------------------
	// 非公開関数.
	private static string getVersionString(string name){
		return string.Format("v{0}_", name);
	}
	private static string persistentDataPath {
		get {
			return PluginAndroid.GetFilesDirPath();
		}
	}
	/// <summary>
	/// Gives &lt;files dir&gt;/&lt;directory&gt;/&lt;hash of key&gt;.&lt;hash of type name&gt;.xml
	/// inside SavePath, so different types stored under one key get separate files.
	/// </summary>
	private string getPath(string filename, Type tp){
		return string.Format(DATA_PATH_FORMAT
		                     , SaveGame.persistentDataPath
		                     , directory
		                     , LoaderSetting_Method.getHash(filename)
		                     , LoaderSetting_Method.getHash(tp.ToString())
		                     );
	}

	// セーブパス.
	private string SavePathRoot {
		get {
			return string.Format(SAVE_PATH_FORMAT
			                     , SaveGame.persistentDataPath
			                     , isRelease ? "release" : urltargetCurrentName
			                     );
		}
	}
	private string SavePath {
		get {
			return string.Format(SAVE_PATH_FORMAT, SaveGame.persistentDataPath, directory);
		}
	}
	
	private string ByteToString(byte[] characters)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		string constructedString = encoding.GetString(characters);
		return (constructedString);
	}
	
	private byte[] StringToByte(string pXmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] characters = encoding.GetBytes(pXmlString);
		return characters;
	}


	//----------------------------------------
	// 保存.
	public void Store<T>( T myData ) where T : class{
		
		// The folder is made on the calling thread before the write is queued, so the background
		// job only has to create the file.
		if( ! Directory.Exists( SavePath )){
			Directory.CreateDirectory( SavePath );
		}

		cache[typeof(T)] = myData;

		var myPath = getPath(save_key_name, typeof(T));
		
		Debug.Log( "save save ...{0}\n{1}", typeof(T), myPath);
		var th = new ThreadAction.ThreadResult(typeof(T));
		// The generation is read now; the job writes only if no Delete of this type ran in
		// between, and it marks the result done either way.
		int gen = getDeleteGeneration(typeof(T));
		th.job = ()=>{ lock (serializer) { if (gen == getDeleteGeneration(typeof(T))) StoreAsync<T>(myData, myPath); } th.item = true;};
		var echoCallback = new Action<bool>( (s)=>{ } );
		ThreadAction.StartCoroutineAsync<bool>( th.job, echoCallback, ref th);
	}

	/// <summary>
	/// Steps: serialize to XML, encrypt with the save key, wrap the cipher bytes in an
	/// EncryptBrinenex, serialize that again, then write it as UTF-8 text. A reader has to undo
	/// these steps in reverse order.
	/// </summary>
	public void StoreAsync<T>( T myData, string path ) where T : class{
		// The Store job already holds this lock when it calls here; C# locks can be re-entered by
		// the same thread, so this does not block.
		lock (serializer) {
			byte[] data = serializer.Serialize<T>(myData);

			EncryptBrinenex enc = new EncryptBrinenex();
			enc.enc_key = save_key_name;
			enc.data = enc.encode(data);

			data = serializer.Serialize<EncryptBrinenex>(enc);
			serializer.createSaveData(path, this.ByteToString(data));
		}
	}
	
	//----------------------------------------
	// 削除.
	public void Delete<T>() where T : class{
		// Raising the count first makes any write queued before this call skip itself. A write
		// already inside the serializer lock finishes first, and its file is then removed here
		// because the delete takes the same lock.
		lock (deleteGeneration) { deleteGeneration[typeof(T)] = getDeleteGeneration(typeof(T)) + 1; }
		if( Directory.Exists( SavePath ) ) {
			lock (serializer) {
				var path = getPath(save_key_name, typeof(T));
				serializer.deleteSaveData(path);
			}
		}
		if (cache.ContainsKey(typeof(T))) {
			cache.Remove(typeof(T));
		}
	}
	public void DeleteCache<T>() where T : class{
		if (cache.ContainsKey(typeof(T))) {
			cache.Remove(typeof(T));
		}
	}
	/// <summary>
	/// Moves the whole target folder to a copy whose name ends with the current time, rather than
	/// deleting it, and then clears the cache.
	/// </summary>
	public void DeleteAll(){
		Debug.LogWarning("* SaveGame.DeleteAll !\n{0}", SavePathRoot);
		var formatsave = SavePathRoot + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
		if (FileIO.MoveAll(SavePathRoot, formatsave)) {}
		cache.Clear();
	}
	[ContextMenu("CacheClear")]
	public void CacheClear() {
		cache.Clear();
	}
	[ContextMenu("DeleteAll for Editor")]
	public void DeleteAllEditor() {
		DeleteAll();
	}
}

/// <summary>
/// Holds the key and the cipher bytes as properties so that the wrapper itself can be serialized;
/// encode and decode both use enc_key.
/// </summary>
public class EncryptBrinenex : ISaveEncrypt {
	public string enc_key  { get; set;}
	public byte[] data { get; set;}
	public byte[] encode(byte[] dec, bool enableCryptEX = false) {
		return BRINENEX_Encryption.Encryption(dec, enc_key, enableCryptEX);
	}
	public byte[] decode(byte[] enc, bool enableCryptEX = false) {
		return BRINENEX_Encryption.Decryption(enc, enc_key, enableCryptEX);
	}
}

/// <summary>
/// Static fields belong to each closed generic type, so every T and TJson pair keeps its own cached
/// list.
/// </summary>
public class SaveGameList<T, TJson>  where T : new() where TJson : SaveJsonData, new() {
	public List<T> list { get; set; }
	public static SaveGameList<T, TJson> cache;
	
	/// <summary>
	/// Loads only once and then keeps returning the same instance; when nothing is saved the list
	/// starts empty. Changes to list are kept on disk only after store is called.
	/// </summary>
	public static SaveGameList<T, TJson> read () {
		if (cache == null) {
			Debug.Log("<color=#ff0000>SaveGameList.read {0}/ {1}</color>", typeof(T) , typeof(TJson));
			var sv = LocationDefault<BackGroundFrame>.getSaveInstance();
			TJson suf = sv.Read<TJson>();
			T[] ls = (suf==null)? new T[0] : LitJson.JsonMapper.ToObject<T[]>(suf.json);
			
			cache = new SaveGameList<T, TJson> {
				list = new List<T>(ls)
			};
		}
		return cache;
	}
	
	/// <summary>
	/// The list is written as a JSON array into a new TJson, saved through Store, and then becomes
	/// the cache.
	/// </summary>
	public static void store(SaveGameList<T, TJson> saveHundle) {
		Debug.Log("<color=#ff0000>SaveGameList.store {0}/ {1}</color>", typeof(T), typeof(TJson));
		var sv = LocationDefault<BackGroundFrame>.getSaveInstance();
		TJson suf = new TJson();
		suf.json = LitJson.JsonMapper.ToJson(saveHundle.list.ToArray());
		sv.Store(suf);
		
		cache = saveHundle;
	}
	
	/// <summary>
	/// Deletes the stored TJson and drops the cache, so the next read loads again.
	/// </summary>
	public static void Delete() {
		var sv = LocationDefault<BackGroundFrame>.getSaveInstance();
		sv.Delete<TJson>();
		
		cache = null;
	}
}

public class SaveJsonData : ISavedata {
	public string json { get; set; }
}
