using System;
using System.Collections;

/// <summary>
/// Loads the boot asset bundles in the background: first the preload list (then OnAssetEntried),
/// then the boot list (then OnFinished).
/// </summary>
public class BootAssetManager : LocationDefault<BootAssetManager>
{
	public Func<string[]> preloadlist = () => new string[0];
	public Func<string[]> assetlist = () => new string[0];
	public Action OnAssetEntried;
	public Action OnFinished;
	public bool isFinished;

	public override string AutoComponentName() { return null; }
	public override void setMessageTable() { }

	public void Execute()
	{
		StartCoroutine(load());
	}

	IEnumerator load()
	{
		bool done = false;
		AssetBundleDLFromXML.LoadFromKeys(preloadlist(), () => done = true, false, true);
		while (!done) {
			yield return null;
		}
		if (OnAssetEntried != null) {
			OnAssetEntried();
		}
		done = false;
		AssetBundleDLFromXML.LoadFromKeys(assetlist(), () => done = true, false, true);
		while (!done) {
			yield return null;
		}
		isFinished = true;
		if (OnFinished != null) {
			OnFinished();
		}
	}
}
