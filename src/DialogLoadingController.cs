/*
 * getInstance builds the window once, with a child label, and keeps it in a static. setActive
 * shows it with a loader, and Update writes that loader's progress into the label each frame.
 * Hiding drops the loader, so Update stops writing.
 */
using UnityEngine;

/// <summary>
/// The download progress window: shown while an asset bundle download runs, with its progress.
/// </summary>
public class DialogLoadingController : MonoBehaviour
{
	static DialogLoadingController instance;
	public bool isAllDownload;
	public UILabel label;
	LoadAssetBundles_Containts hundle;

	public static DialogLoadingController getInstance()
	{
		// Without a background frame nothing is built and null is returned; a new window starts
		// inactive.
		if (instance == null) {
			var frame = LocationEntityBase<BackGroundFrame>.getInstance();
			if (frame == null) {
				return null;
			}
			var go = new GameObject("DialogLoadingController");
			UIControllBase.SetParent(go, frame.gameObject);
			instance = go.AddComponent<DialogLoadingController>();
			instance.label = new GameObject("Label").AddComponent<UILabel>();
			UIControllBase.SetParent(instance.label.gameObject, go);
			go.SetActive(false);
		}
		return instance;
	}

	public static void setActive(bool bl, LoadAssetBundles_Containts loader = null)
	{
		// Hiding never builds a window.
		var d = bl ? getInstance() : instance;
		if (d == null) {
			return;
		}
		d.hundle = bl ? loader : null;
		d.gameObject.SetActive(bl);
	}

	public void setPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	void Update()
	{
		if (hundle != null && label != null) {
			// Progress 0.376 shows as 37, since the int cast truncates.
			label.text = string.Format(LoaderSetting.download_progress_format, (int)(hundle.progress * 100));
		}
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
}
