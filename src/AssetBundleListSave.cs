/*
 * Writes a built-in asset bundle list as an XML file under the streaming assets folder, then
 * destroys its own GameObject. Set fills one content slot, Start builds the target folder path and
 * calls Execute, and Execute serializes the data, optionally encrypts the text, and writes it.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Text;
using System;
using System.Linq;

public class AssetBundleListSave : MonoBehaviour {

	public bool isEncrypt = false;
	public string save_key_name = "AssetBundleList_Builtin.xml";
	public string path;
	public string DATA_PATH_FORMAT = "{0}/{1}";
	public string directory = "AssetBundle";

	[XmlRoot("data")]
	public class XMLData{

		[XmlElement("content")]
		public XMLContain[] contents = new XMLContain[]{new XMLContain(), new XMLContain(),new XMLContain()};

		
		public class XMLContain{
			[XmlAttribute("id")]
			public string id;
			[XmlElement("item")]
			public ABundleListSerialFormat[] items;
		}
	}
	[SerializeField]
	public XMLData myData = new XMLData ();
	[XmlElement("string")]
	[SerializeField]
	public string encrypt;
	[SerializeField]
	private ISaveSerializer serializer = (ISaveSerializer)new SaveSerializerXML();
	
	/// <summary>
	/// Must be called before Start, which Unity runs after AddComponent returns; otherwise slots
	/// are saved with null id and items.
	/// </summary>
	public AssetBundleListSave Set(int index, string contentid, ABundleHundler[] content){
		myData.contents[index].id = contentid;
		myData.contents[index].items = content.Select(c=>{ var d = new ABundleListSerialFormat(); return d.Set(c);}).ToArray();
		return this;
	}
	void Start(){
		path = string.Format("{0}/{1}", Application.streamingAssetsPath, directory );
		Execute ();
	}
	public void Execute () {
		lock(serializer){
			var save = serializer.Serialize<XMLData> (myData) as byte[] ;
			Debug.Log("path ...{0}",getPath(save_key_name));
			Debug.Log("ByteToString(bt)...{0}",ByteToString(save));
			
			// When encrypting, the encoded string is serialized a second time, so the file holds
			// the serialized ciphertext rather than the XML text.
			if(isEncrypt == false){
				serializer.createSaveData(getPath(save_key_name), ByteToString(save));
			}else{
				encrypt = StringEncryption.encode("Builtin",ByteToString(save));
				var encryptedsave = serializer.Serialize<string> (encrypt) as byte[] ;
				serializer.createSaveData(getPath(save_key_name), ByteToString(encryptedsave));
			}
			// Destroying the GameObject here means each instance writes its file once.
			DestroyImmediate (this.gameObject);
		}
		
	}
	
	private string getPath(string filename){
		return string.Format (DATA_PATH_FORMAT, path,filename);
	}
	
	private String ByteToString(byte[] characters){
		var encoding = new System.Text.UTF8Encoding();
		var constructedString = encoding.GetString(characters);
		return constructedString;
	}
}
