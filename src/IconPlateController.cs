/*
 * Turns touches on one icon plate into player changes for its IconController. On the front plate,
 * the Single_Tap_Change setting picks the gesture that switches the active player. With it on, a
 * short press-and-release with little horizontal drag switches; with it off, two presses close
 * together switch. While a plate is held, field input stays off. CallChangePlayer starts a
 * front/rear swap when the field and menu allow it.
 */
using UnityEngine;

public class IconPlateController : MonoBehaviour {
	private IconController m_icon_controller;


	private bool m_is_front;

	private float m_tap_time;

	private float m_drag_distance;

	/// <summary>
	/// True between a press and its release; while set, OnPress skips the input-state checks so the
	/// release is still handled.
	/// </summary>
	private bool is_tap_state = false;

	public void SetIconController(IconController icon_controller, bool is_front){
		m_is_front = is_front;
		m_icon_controller = icon_controller;
	}
	
	private void OnPress(bool isPressed){
		if (!is_tap_state) {
			if (!LocationEntityBase<QuestMainMenu>.getInstance ().menuInput ||
				!LocationEntityBase<QuestMainMenu>.getInstance ().fieldInput ||
				LocationEntityBase<QuestMainMenu>.getInstance ().isAttack ||
				FieldInterface.getInstance () == null ||
				FieldInterface.TargetPlayer == null
				)
				return;
		}

		// The tutorial can block plate input even mid-tap.
		if (SystemBase<TutorialBattleController>.Instance != null && SystemBase<TutorialBattleController>.Instance.IsNotInput)
			return;

		if (m_is_front) {
			FrontPlateProcess(isPressed);
		} else {
			RearPlateProcess(isPressed); 
		}
	}

	private void FrontPlateProcess(bool isPressed)
	{
		if (DevelopPlayerSettings.instance.battleOtherSetting.Single_Tap_Change) {

			// In the player guide's tutorial stage, a press alone changes the player and advances
			// the guide page.
			if(APEvent_PlayerGuide.IsPlayerGuideExec() && APEvent_PlayerGuide.isTutorialStage()) {
				
				if( isPressed ) {
					
					m_icon_controller.ChangeCurrentPlayer();
					APEvent_PlayerGuide.Touch2NextPage();
				}

			} else {

				if(isPressed) {

					LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;
					
					is_tap_state = true;
					m_drag_distance = 0.0f;
					m_tap_time = Time.realtimeSinceStartup;
					
				} else {
					
					LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
					
					is_tap_state = false;
					
					// A release counts as a tap only if it comes within Change_Judge_Time seconds
					// of the press and the summed horizontal drag stays within
					// Change_Judge_Distance.
					if ((Time.realtimeSinceStartup - m_tap_time) <= DevelopPlayerSettings.instance.battleOtherSetting.Change_Judge_Time && 
					    m_drag_distance <= DevelopPlayerSettings.instance.battleOtherSetting.Change_Judge_Distance) {

						m_icon_controller.ChangeCurrentPlayer();
						m_tap_time = 0.0f;
						m_drag_distance = 0.0f;
					}
				}
			}

		} else if (!DevelopPlayerSettings.instance.battleOtherSetting.Single_Tap_Change) {
			
			if(isPressed) {
				
				// Double-press mode: with Change_Judge_Time of 0.3, presses at 10.0 and 10.2
				// change the player and clear the time, while a press at 10.5 would instead become
				// the new first press.
				if ((Time.realtimeSinceStartup - m_tap_time) <= DevelopPlayerSettings.instance.battleOtherSetting.Change_Judge_Time) {

					m_icon_controller.ChangeCurrentPlayer();
					m_tap_time = 0.0f;
					
				} else {
					
					m_tap_time = Time.realtimeSinceStartup;
				}
			}
		}
	}

	private void RearPlateProcess(bool isPressed)
	{
		if( isPressed ) {
			
			LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;

			is_tap_state = true;
		} else {
			
			LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;

			is_tap_state = false;
		}

	}

	/// <summary>
	/// Only horizontal movement is summed; each front press in single-tap mode resets the total.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		m_drag_distance += Mathf.Abs (delta.x);
	}

	/// <summary>
	/// Refuses the swap when there is no field or target player, or when the main menu sets
	/// isNotChange.
	/// </summary>
	private void CallChangePlayer()
	{
		if(FieldInterface.getInstance() == null || 
		   FieldInterface.TargetPlayer == null||
		   ((LocationEntityBase<QuestMainMenu>.getInstance()!=null) && (LocationEntityBase<QuestMainMenu>.getInstance().isNotChange))	
		   ) return;
		m_icon_controller.ChangePlayer();
	}
}
