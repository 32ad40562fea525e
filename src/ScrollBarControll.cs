/*
 * Links an NGUI scroll bar to a UIDraggableCamera that scrolls a list vertically. Recalculation
 * measures the list and the camera view, then sets the bar size, the camera's top and bottom
 * limits and the grid panel's clip region. The other methods reuse those stored bounds, so
 * Recalculation must run first. UpdateScrollCamPos moves the camera to match the bar value.
 * UpdateScrollBar works the other way, setting the bar from a camera moved by dragging.
 */
using UnityEngine;

public class ScrollBarControll : MonoBehaviour {
	public UIScrollBar scrollBar;
	public Bounds boundsGrid;
	public Vector3 posOldCam;
	Bounds boundsCamScrollArea;
	public Vector3 posMaxCam;
	public Vector3 posMinCam;
	public Vector4 lastregion;

	//component情報を更新
	public void Recalculation(UIDraggableCamera draggableCamera, ref UIPanel uiGridPanel){
		if (uiGridPanel == null)
			return;
		if (draggableCamera == null || draggableCamera.rootForBounds == null || draggableCamera.rootForBounds.childCount == 0)
			return;

		var cam = draggableCamera.camera;

		//ボーダー登録
		var maxScreen = new Vector3 (cam.rect.xMax * Screen.width, cam.rect.yMax * Screen.height, 0);
		var minScreen = new Vector3 (cam.rect.xMin * Screen.width, cam.rect.yMin * Screen.height, 0);
		Vector3 viewsize;
		float listYSize;
		float camYSize;

		// Converts the camera's viewport corners to world space so the view height can be compared
		// with the list's absolute bounds.
		maxScreen = cam.ScreenToWorldPoint (maxScreen);
		minScreen = cam.ScreenToWorldPoint (minScreen);

		boundsGrid = NGUIMath.CalculateAbsoluteWidgetBounds (draggableCamera.rootForBounds);
		listYSize = boundsGrid.size.y;
		camYSize = Mathf.Abs (maxScreen.y - minScreen.y);
		//リストが表示されていない
		if (listYSize == 0) {
			// An empty list leaves every field unchanged and skips the divisions by listYSize
			// below.
			return;
		}
		// A 4-unit view over a 10-unit list gives a bar size of 0.4; a list shorter than the view
		// clamps to 1.
		scrollBar.barSize = Mathf.Clamp01 (camYSize / listYSize);


		posOldCam = cam.transform.localPosition;

		boundsCamScrollArea = NGUIMath.CalculateRelativeWidgetBounds(draggableCamera.rootForBounds);
		posMaxCam = posMinCam = posOldCam;
		viewsize = boundsCamScrollArea.size;
		// Scales the view height from world units into the local units of boundsCamScrollArea.
		var listAxisSize = camYSize * viewsize.y / listYSize;
		// Keeps the camera centre half a view inside the list: for local bounds from -10 to 10 and
		// a view of 4, y ranges from 8 down to -8.
		posMaxCam.y = boundsCamScrollArea.max.y - listAxisSize * 0.5f;
		posMinCam.y = boundsCamScrollArea.min.y + listAxisSize * 0.5f;
		posMaxCam.x = posMinCam.x = boundsCamScrollArea.center.x;

		var offset = cam.transform.localPosition - uiGridPanel.transform.localPosition;
		Vector4 region;
		region.x = offset.x;
		region.y = offset.y;
		region.z = Mathf.Abs (maxScreen.x - minScreen.x);
		region.w = Mathf.Abs (maxScreen.y - minScreen.y);
		// The clip width and height are scaled by the same local-to-world ratio.
		region.z = region.z * (boundsCamScrollArea.size.y / listYSize);
		region.w = region.w * (boundsCamScrollArea.size.y / listYSize);
		if (uiGridPanel) {
			uiGridPanel.baseClipRegion = region;
		}
	}

	//スクロールターゲットを変更する
	public void ChangeScrollArea(Bounds bounsArea, ref UIPanel uiGridPanel){
		var boundsSize = bounsArea.size;
		// Uses boundsCamScrollArea from the last Recalculation.
		posMaxCam.y = boundsCamScrollArea.max.y - boundsSize.y * 0.5f;
		posMinCam.y = boundsCamScrollArea.min.y + boundsSize.y * 0.5f;

		if(uiGridPanel != null){
			var clip = uiGridPanel.baseClipRegion;
			clip.z = boundsSize.x;
			clip.w = boundsSize.y;
			uiGridPanel.baseClipRegion = clip;
		}
	}

	//スクロールに合わせたコールバック設定
	public void SetScrollCallBack(EventDelegate.Callback callback){
		EventDelegate.Add (scrollBar.onChange, callback);
	}

	public void SetCollider(bool flag){
		if (scrollBar != null) {
			// Passing true includes colliders on inactive children.
			BoxCollider[] cols = scrollBar.GetComponentsInChildren<BoxCollider>(true);
			foreach(BoxCollider c in cols){
				c.enabled = flag;
			}	
		}
	}

	public Vector3 UpdateScrollCamPos(ref Camera cam){
		//カメラの位置更新
		if (Vector3.Distance (posMaxCam, posMinCam) > 0.001f && scrollBar != null)
			cam.transform.localPosition = Vector3.Lerp (posMaxCam, posMinCam, scrollBar.value);

		posOldCam = cam.transform.localPosition;

		//camposを返す
		return posOldCam;
	}

	//スクロールバーの変更
	public void UpdateScrollBar(UIPanel uiGridPanel, UIDraggableCamera draggableCamera){
		if (uiGridPanel && scrollBar != null) {
			//ドラッグカメラがなければ
			if (draggableCamera == null || draggableCamera.rootForBounds == null || draggableCamera.rootForBounds.childCount == 0) {
				scrollBar.barSize = 1.0f;
				return;
			}

			var cam = draggableCamera.camera;

			// Returns when the camera has not moved since the last update, including moves made by
			// UpdateScrollCamPos, which also records posOldCam.
			if(Vector3.Distance (posOldCam, cam.transform.localPosition) <= 0)
				return;

			posOldCam = cam.transform.localPosition;

			//ボーダー登録
			var maxScreen = new Vector3 (cam.rect.xMax * Screen.width, cam.rect.yMax * Screen.height, 0);
			var minScreen = new Vector3 (cam.rect.xMin * Screen.width, cam.rect.yMin * Screen.height, 0);
			var listYSize = boundsGrid.size.y;
			float camYSize;

			maxScreen = cam.ScreenToWorldPoint (maxScreen);
			minScreen = cam.ScreenToWorldPoint (minScreen);

			// This is the scrollable distance, list height minus view height, using boundsGrid
			// from Recalculation. A list of 10 and a view of 4 give 6; with the list top at 5 and
			// the view top at 2, the bar value is (5-2)/6 = 0.5.
			camYSize = listYSize - Mathf.Abs(maxScreen.y - minScreen.y);
			//scrollbarの値を作る
			scrollBar.value = Mathf.Clamp01((boundsGrid.max.y - maxScreen.y) / camYSize);
			//clipの設定
			if (uiGridPanel) {
				var clip = uiGridPanel.baseClipRegion;
				var offset = cam.transform.localPosition - uiGridPanel.transform.localPosition;
				clip.x = offset.x;
				clip.y = offset.y;
				uiGridPanel.baseClipRegion = clip;
			}
		}
	}

	//スクロールバーを表示
	public void SetActive(bool active){
		if (scrollBar != null) {
			NGUITools.SetActive(scrollBar.gameObject, active);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
