/*
 * Reads a birthday typed as a year-month-day digit string and checks it against the profile's
 * current date. On failure it shows a warning and clears the field. The static GetAge reads the
 * saved birthday and maps the age to one of three brackets. Update enables the OK and reset
 * buttons only while the field holds text.
 */
using UnityEngine;
using System;
using static PaymentControll;

public class AgeInputController : SystemBase<AgeInputController>
{
	private UIPanel 	mPanel 			= null;
	private UIButton 	mBtnOk 			= null;
	private UIButton 	mBtnReset 		= null;
	private UIButton	mBtnText 		= null;
	private UIInput 	mBirthDayInput 	= null;
	private GameObject	mErrorMessage	= null;
	
	private string GetBirthDay()			{ return mBirthDayInput.value;			}
	public void ClearBirthDay()				{ mBirthDayInput.value = string.Empty;	}
	private void InputError()				{ mErrorMessage.SetActive(true); ClearBirthDay(); }

	/// <summary>
	/// Whole years: with now 2024-03-01 and birth 2000-06-15, going back 24 years gives 2000-03-01,
	/// which is before the birthday, so the age drops to 23.
	/// </summary>
	private int GetAge(DateTime birthDate)
	{
		var age = ParameterUserProfile.OwnerProfile.NowDateTime.Year - birthDate.Year;
		if (ParameterUserProfile.OwnerProfile.NowDateTime.AddYears(-age) < birthDate)
			--age;
		
		return age;
	}

	public static SelectAge GetAge()
	{
		var saveInstance = (SaveGame)LocationDefault<BackGroundFrame>.getSaveInstance();
		var keepInfo = saveInstance.Read<Savedata_OtherSettings>();
		
		var age = ParameterUserProfile.OwnerProfile.NowDateTime.Year - keepInfo.birthday.Year;
		if (ParameterUserProfile.OwnerProfile.NowDateTime.AddYears(-age) < keepInfo.birthday) --age;
		
		var ret = SelectAge.none;
		// Brackets are below 16, 16 through 19, and 20 or older; every age lands in one, so none
		// is never returned.
		if (age < 16)
		{
			Debug.Log("under16");
			ret = SelectAge.under16;
		}
		else if (age >= 16 && age < 20)
		{
			Debug.Log("over16");
			ret = SelectAge.over16;
		}
		else
		{
			Debug.Log("over20");
			ret = SelectAge.over20;
		}

		return ret;
	}

	public bool CheckBirthday(out DateTime birthDate)
	{
		var birthday = GetBirthDay();
		
		// Input shorter than eight characters is rejected before parsing; only the first eight are
		// read, as four year digits, then two month and two day.
		if (birthday.Length < 8)
		{
			Debug.LogWarning("birthday.Length under 8");
			birthDate = default(DateTime);
			InputError();
			return false;
		}
		
		var year = int.Parse(birthday.Substring(0, 4));
		var month = int.Parse(birthday.Substring(4, 2));
		var day = int.Parse(birthday.Substring(6, 2));
		// The parts are rejoined with slashes so DateTime.TryParse, using the current culture,
		// decides whether the date exists.
		birthday = string.Format("{0}/{1}/{2}", year, month, day);
		
		if (DateTime.TryParse(birthday, out birthDate) == false)
		{
			Debug.LogWarning("Invalid birthday date");
			Instance.InputError();
			return false;
		}
		
		// A negative age means the birthday lies after the profile's current date.
		if (Instance.GetAge(birthDate) < 0)
		{
			Debug.LogWarning("Not born");
			Instance.InputError();
			return false;
		}
		return true;
	}
	
	private void SetButtonEnable(bool flag)
	{
		if (mBtnOk != null)
		{
			var uiButtons = mBtnOk.GetComponents<UIButton>();
			Array.ForEach(uiButtons, obj =>
			{
				obj.isEnabled = !flag;
				obj.isEnabled = flag;
			});
		}

		if (mBtnReset != null)
		{
			var uiButtons = mBtnReset.GetComponents<UIButton>();
			Array.ForEach(uiButtons, obj =>
			{
				obj.isEnabled = !flag;
				obj.isEnabled = flag;
			});
		}
	}

	void Awake()
	{
		mPanel = gameObject.GetComponent<UIPanel>();

		Transform findObj;
		
		findObj = transform.Find("popup_window/popup_btn_02_right");
		if (findObj != null)		mBtnOk = findObj.GetComponent<UIButton>();
		
		findObj = transform.Find("popup_window/popup_btn_02_left");
		if (findObj != null)		mBtnReset = findObj.GetComponent<UIButton>();

		findObj = transform.Find("popup_window/btn_text");
		if (findObj != null)		mBtnText = findObj.GetComponent<UIButton>();
		
		findObj = transform.Find("popup_window/field_birthday");
		if (findObj != null)		mBirthDayInput = findObj.GetComponent<UIInput>();
		
		findObj = transform.Find("popup_window/field_birthday/Label_warning");
		if (findObj != null)		mErrorMessage = findObj.gameObject;
	}
	
	void Start () {
		
	}
	
	void Update () {
		// Marks the panel dirty every frame, then ties the button state to whether the field has
		// text.
		if (mPanel != null) mPanel.SetDirty();

		if (string.IsNullOrEmpty(mBirthDayInput.value) == true)
		{
			SetButtonEnable(false);
		}
		else
		{
			SetButtonEnable(true);
		}
	}
}
