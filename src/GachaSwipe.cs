/*
 * Turns a horizontal drag on this NGUI widget into one page change on mSide. A rightward drag
 * calls OnButtonLeft and a leftward drag calls OnButtonRight.
 */
using UnityEngine;

/// <summary>
/// ガチャ カードデータを左右スワイプして変更するためのタッチインターフェース
/// </summary>
public class GachaSwipe : MonoBehaviour {

	public GachaTopSide mSide;
	private float mSwipeRange=100;
	private bool mPress=false;
	private Vector2 mMove=new Vector2();
	void OnPress(bool isPressed){
		mMove.x=mMove.y=0;
		mPress=isPressed;
	}
	void OnDrag(Vector2 delta){
		if(mPress){
			mMove+=delta;
			float moveAbs=Mathf.Abs(mMove.x);
			if(moveAbs>mSwipeRange){
				if(mMove.x>0){
					if(mSide!=null){
						mSide.OnButtonLeft();
					}
				}else{
					if(mSide!=null){
						mSide.OnButtonRight();
					}
				}
                // Clears the sum and mPress, so one press yields at most one swipe; deltas of 40,
                // 40 and 30 trigger it on the third.
                OnPress(false);
            }
		}
	}
}
