using UnityEngine;
using System;
using System.Xml;
using System.IO;

public abstract class ILoadXmlUser:ILoadStreamUser
{
	public XmlDocument data;

	public string xml;
	public string loadname;

	protected abstract string getfilename(string name);
	/// <summary>
	/// Empty defaults let setParams and OnError invoke these before setAction is called.
	/// </summary>
	private Action onloaded=()=>{};
	private Action onmissing=()=>{};
	public ILoadXmlUser Load(string name){
		Load<XmlDocument,LoadXmlStream>(getfilename(name));
		return this;
	}

	void setHiddenLoadingList(){
		if (!ILoadStreamingAssets.HiddenLoadingList.Contains (typeof(XmlDocument))) {
			ILoadStreamingAssets.HiddenLoadingList.Add(typeof(XmlDocument));
		}
	}
	protected override bool isLoadingDialogView(){
		return false;
	}
	public override void setParams<T>(T val)
	{
		data = val as XmlDocument;
		// onloaded runs after data is set and before the base setParams.
		onloaded.Invoke();
		base.setParams<T>(val);
	}
	public ILoadXmlUser setAction(Action _onloaded, Action _onmissing){
		onloaded = _onloaded;
		onmissing = _onmissing;
		return this;
	}
	public override void OnError(object message){
		// Skips the base, so no warning is logged, but setting error still makes isLoaded true.
		error = message;
		onmissing.Invoke();
	}
}


public class LoadXmlStream : ILoadStreamingAssets
{
	public static XmlDocument getXmlDocument(string str)
	{
		XmlDocument xmlDoc = new XmlDocument ();
		// A null XmlResolver stops the document from fetching external resources it references.
		xmlDoc.XmlResolver = null;
		// Null input gives an empty document.
		if (str != null){
			byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(str);
			MemoryStream stream = new MemoryStream(byteArray);
			stream.Flush();
			stream.Position = 0;
			xmlDoc.Load(stream);
		}
		return xmlDoc;
	}

	protected override void ExecuteAction<T>(Action<T> callback, string str){
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		ThreadAction.ThreadResult result = new ThreadAction.ThreadResult (wwwFactoryCache.filename);
		result.checkItem = true;
		result.job = () => {
			if (str != null){
				byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(str);
				MemoryStream stream = new MemoryStream(byteArray);
				stream.Flush();
				stream.Position = 0;
				xmlDoc.Load(stream);
			}
			result.item = xmlDoc;
		};

		ThreadAction.StartCoroutineAsync (result.job, callback, ref result);
	}
	protected override void ExecuteAction<T>(Action<T> callback, System.Action<string> onerror, WWW www){
		// A null WWW becomes an empty string, which is still loaded because only null skips Load.
		this.ExecuteAction (callback, (www==null)?string.Empty:www.text);
	}
}
