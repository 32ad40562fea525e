using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One request of a loader: where its file or API call is (by the loader's stream type), the
/// WWW that fetches it (POST with the loader's parameters for server calls) and its bytes.
/// </summary>
public class WWWFactory
{
	public ILoadStreamUser from;
	public LoaderSetting.pathType streamtype;
	public string filename;
	public string assetbundlename;
	public WWW wwwResponse;
	public Func<byte[]> getbyte;
	public Dictionary<string, string> form_collection = new Dictionary<string, string>();

	public WWWFactory(ILoadStreamUser from) : this(from, from.path) {}

	public WWWFactory(ILoadStreamUser from, string filename)
	{
		this.from = from;
		this.filename = filename;
		streamtype = from.getStreamType();
		var key = System.IO.Path.GetFileNameWithoutExtension(filename ?? string.Empty);
		assetbundlename = LoaderSetting.textasset_bundlename.ContainsKey(key) ? LoaderSetting.textasset_bundlename[key] : LoaderSetting.bundlename[streamtype];
	}

	public string Name { get { return from.assetbundle != null ? from.assetbundle.name : filename; } }
	public bool Onetime { get { return from.assetbundle != null && from.assetbundle.onetime; } }
	public int ContainsVersion { get { return from.assetbundle != null ? from.assetbundle.contains_version : 0; } }
	public uint ContainsCRC { get { return from.assetbundle != null ? from.assetbundle.crc : 0; } }

	static string withScheme(string path)
	{
		return path.Contains("://") ? path : "file://" + path;
	}

	/// <summary>
	/// The address of the request: server calls and bundles from their settings, other files
	/// from the streaming assets.
	/// </summary>
	public string url {
		get {
			if (filename != null && filename.Contains("://")) {
				return filename;
			}
			switch (streamtype) {
			case LoaderSetting.pathType.www:
				return LoaderSetting_Method.getUrl_OfApi(filename);
			case LoaderSetting.pathType.AssetBundleList_Of_WWW:
				return withScheme(LoaderSetting_Method.getUrl_OfBundleList(filename));
			case LoaderSetting.pathType.AssetBundleList_Of_Local:
				return withScheme(LoaderSetting_Method.getUrl_OfBundleList_OfLocal(filename));
			case LoaderSetting.pathType.AssetBundleFromWWW:
				return withScheme(LoaderSetting_Method.getUrl_OfAssetBundleFromWWW(filename));
			case LoaderSetting.pathType.AssetBundleFromLocal:
				return withScheme(LoaderSetting_Method.getUrl_OfAssetBundle(filename));
			default:
				return withScheme(LoaderSetting_Method.getUrl_OfFile(filename));
			}
		}
	}

	/// <summary>
	/// Starts the request; server calls post the loader's parameters (kept in form_collection).
	/// </summary>
	public IEnumerator Connect()
	{
		while (!Caching.ready) {
			yield return null;
		}
		if (streamtype == LoaderSetting.pathType.www) {
			var form = new WWWForm();
			form_collection.Clear();
			var post = from.getPostMessage();
			if (post != null) {
				foreach (var c in post) {
					var v = c.Value == null ? string.Empty : c.Value.ToString();
					form_collection[c.Key] = v;
					form.AddField(c.Key, v);
				}
			}
			foreach (var p in from.wwwForm) {
				form_collection[p.Key] = p.Value;
				form.AddField(p.Key, p.Value);
			}
			wwwResponse = new WWW(url, form);
		} else {
			wwwResponse = new WWW(url);
		}
	}

	/// <summary>
	/// Tools: fetches the bundle from its origin address (the loader's path) to check it.
	/// </summary>
	public IEnumerator EditorConnect_AssetBundleVerify()
	{
		wwwResponse = new WWW(withScheme(from.path));
		yield break;
	}

	/// <summary>
	/// Tools: fetches the bundle from its origin address to store it as a built-in bundle.
	/// </summary>
	public IEnumerator EditorConnect_ToCreateTutorialAssetBundle()
	{
		wwwResponse = new WWW(withScheme(from.path));
		yield break;
	}

	public void Dispose()
	{
		if (wwwResponse != null) {
			wwwResponse.Dispose();
		}
		wwwResponse = null;
		getbyte = null;
	}
}
