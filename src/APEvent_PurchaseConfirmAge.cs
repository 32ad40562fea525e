/*
 * Age check before buying. OK validates the entered birthday and shows it in a dialog. Confirming
 * saves the birthday, passes the age to the Purchase entity and moves on to product selection.
 * Cancel and reset clear the input, and the text button opens the agreement page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class APEvent_PurchaseConfirmAge : APEvent_PurchaseBase
{
	protected virtual void Event_Select_Back()
	{
		backState();
	}
	
	protected void Event_Select_Ok()
	{
		DateTime birthDate;
		// When the birthday check fails, nothing happens and no dialog appears.
		if( SystemBase<AgeInputController>.Instance.CheckBirthday(out birthDate) ){
			// The comma-split message: 0 and 1 are the dialog's first two texts, 2 labels OK and 3
			// labels cancel; year, month and day fill the message's arguments.
			var message = Messages.get(LocationEntityBase<Purchase>.getInstance().transform, "PurchaseConfirmAge.CheckBirthday", birthDate.Year.ToString(), birthDate.Month.ToString(), birthDate.Day.ToString()).Split(',');

			Dictionary<DialogController.selector, DialogController.Customize> panel_button = new Dictionary<DialogController.selector, DialogController.Customize> ();
			panel_button.Add(
				DialogController.selector.ok,
				new DialogController.Customize{
					text = message[2],
					action = () => {
						SaveBirthday( birthDate );
						changeLocation();
						DialogController.setActive(false);
					}
				}
			);
			panel_button.Add(
				DialogController.selector.cancel,
				new DialogController.Customize{
					text = message[3],
					action = () => {
						SystemBase<AgeInputController>.Instance.ClearBirthDay();
						
						DialogController.setActive(false);
					}
				}
			);
			DialogController.setActive( message[0], message[1], panel_button );
		}
	}
	
	protected void Event_Select_Reset()
	{
		SystemBase<AgeInputController>.Instance.ClearBirthDay();
	}
	
	protected void Event_Select_Text()
	{
		BannerList setting = new BannerList ();
		setting.SubCategory = "agreement";
		LLState_WebPageBanner state = LocationEntityBase<BackGroundFrame> .getInstance ().getAdditionStateInstance<LLState_WebPageBanner> ();
		// The agreement page is added only when no web page banner state is showing, so repeated
		// taps open one page.
		if (state == null) {
			BackGroundFrame.additive_state = new LLState_WebPageBanner (setting);
		}
	}
	
	void SaveBirthday( DateTime birthDate )
	{
		SaveGame saveInstance = LocationDefault<BackGroundFrame>.getSaveInstance();
		Savedata_OtherSettings settings = saveInstance.Read<Savedata_OtherSettings> ();
		// Existing settings are kept, and only the two birthday fields are overwritten.
		if (settings == null) {
			settings = new Savedata_OtherSettings ();
		}
		settings.birthday = birthDate;
		settings.isSaveBirthday = true;
		saveInstance.Store<Savedata_OtherSettings>(settings);
	}
	
	void changeLocation()
	{
		LocationEntityBase<Purchase> .getInstance ().SetAge (AgeInputController.GetAge());
		changeState(typeof(LLState_PurchaseSelectProduct));
	}

}
