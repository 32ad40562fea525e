/*
 * Holds two ISaveSerializer implementations. One appends log text to files. The other turns
 * objects into indented UTF-8 XML bytes and writes save text, replacing any file already at the
 * path.
 */
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using UnityEngine;
using System.Text;
//---------------------------------------------------------------------------
// ログ テキスト ファイル
//---------------------------------------------------------------------------


public class LogSerializerText : ISaveSerializer {
	public byte[] Serialize<T>(T data) where T : class{
		return null;
	}

	public T Deserialize<T>(byte[] encryptbytes) where T : class {
		return (T)(object)null;
	}
	
	/// <summary>
	/// Appends instead of replacing, so repeated calls keep adding to the same log file.
	/// </summary>
	public void createSaveData(string path, string log) {
		File.AppendAllText(path, log);
	}
	public string readSaveData(string path) {
		return File.ReadAllText(path);
	}
	public byte[] readBytes(string path) {
		return File.ReadAllBytes(path);
	}
	
	public void deleteSaveData(string path) {
		FileInfo fi = new FileInfo(path);
		if( fi.Exists ) {
			fi.Delete();
		}
	}
}

//---------------------------------------------------------------------------
// ＸＭＬ
//---------------------------------------------------------------------------
public class SaveSerializerXML : ISaveSerializer {
	public byte[] Serialize<T>(T data) where T : class {
		//名前空間
		XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
		// Mapping an empty prefix to an empty namespace keeps the default xsi and xsd declarations
		// off the root element.
		ns.Add(string.Empty, string.Empty);
		
		XmlSerializer serializer = new XmlSerializer (typeof(T));
		
		XmlTextWriter w = new XmlTextWriter (new MemoryStream (), Encoding.UTF8);
		w.Formatting = Formatting.Indented;
		w.Indentation = 4;
		w.IndentChar = ' ';
		
		serializer.Serialize (w, data, ns);
		
		// The bytes are the whole buffer the writer filled, encoded as UTF-8.
		return ((MemoryStream)w.BaseStream).ToArray ();
	}

	public T Deserialize<T>(byte[] encryptbytes) where T : class {
		
		MemoryStream ms = new MemoryStream (encryptbytes);
		XmlTextWriter w = new XmlTextWriter (ms, Encoding.UTF8);
		
		T obj = new XmlSerializer (typeof(T)).Deserialize (ms) as T;
		
		return obj;
	}

	public void createSaveData(string path, string _data) {
		FileInfo fi = new FileInfo(path);
		
		// Any existing file is removed first and the text is then written anew.
		if( fi.Exists ) {
			fi.Delete();
		}
		
		StreamWriter wr;
		using ( wr = fi.CreateText() ) {
			wr.Write(_data);
			wr.Close();
		}
	}
	/// <summary>
	/// Returns null when the file does not exist rather than throwing.
	/// </summary>
	public string readSaveData(string path) {
		if ( File.Exists(path) ) {
			StreamReader r = File.OpenText(path);
			
			var _data = r.ReadToEnd();
			r.Close();
			return _data;

		} else {
			return null;
		}
		
	}
	/// <summary>
	/// A path with no file is ignored.
	/// </summary>
	public void deleteSaveData(string path) {
		FileInfo fi = new FileInfo(path);
		if( fi.Exists ) {
			fi.Delete();
		}
	}
}
