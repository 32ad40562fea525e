/*
 * Controls an age-agreement popup. On wake it stops the child animator and hides the fade and
 * three button colliders. SetActive plays the in or out animation and shows or hides those
 * colliders. On showing, it also stores a callback that CallAction later invokes.
 */
using UnityEngine;
using System;

public class AgeAgreementController : SystemBase<AgeAgreementController> {
	private ECC_Animator_Controll	mAnimController = null;
	private BoxCollider				mCol = null;
	private BoxCollider				mYesBtnCol = null;
	private BoxCollider				mNoBtnCol = null;
	private BoxCollider				mAgreeBtnCol = null;

	private Action 					mCallbackAction = null;

	private void Awake() {
		mAnimController = GetComponentInChildren<ECC_Animator_Controll>();
		if (mAnimController != null) {
			mAnimController.AwakeType = ECC_Animator_Controll.types.STOP;
			mAnimController.setBool(ECC_Animator_Controll.types.STOP);
		}
		
		mCol    			= transform.Find("fade")						.GetComponent<BoxCollider>();
		mYesBtnCol    		= transform.Find("popup_window/popup_btn_02_right")	.GetComponent<BoxCollider>();
		mNoBtnCol			= transform.Find("popup_window/popup_btn_02_left")	.GetComponent<BoxCollider>();
		mAgreeBtnCol		= transform.Find("popup_window/btn_text")			.GetComponent<BoxCollider>();
		
		// Starts with all four collider objects hidden, so the popup takes no taps until
		// SetActive(true) is called.
		setColActive(false);
	}

	void Start () {
		
	}

	private void setColActive(bool isActive)
	{
		if (mCol != null) {
			mCol.gameObject.SetActive(isActive);
		}
		if (mYesBtnCol != null) {
			mYesBtnCol.gameObject.SetActive(isActive);
		}
		if (mNoBtnCol != null) {
			mNoBtnCol.gameObject.SetActive(isActive);
		}
		if (mAgreeBtnCol != null) {
			mAgreeBtnCol.gameObject.SetActive(isActive);
		}
	}

	public void SetActive(bool isActive, Action callback)
	{
		if (isActive)
		{
			mAnimController.setBool(ECC_Animator_Controll.types.IN);
			setColActive(true);
			// The callback is replaced only when showing; hiding keeps the last one, so CallAction
			// still runs it afterwards.
			mCallbackAction = callback;
		}
		else
		{
			mAnimController.setBool(ECC_Animator_Controll.types.OUT);
			setColActive(false);
		}
	}

	public void CallAction()
	{
		mCallbackAction();
	}
}
