using UnityEngine;

/// <summary>
/// Battle time: counts while the battle runs and the characters may act.
/// </summary>
public class ParameterTimeLimit : SystemBase<ParameterTimeLimit>
{
	public float total_time;

	void Update()
	{
		QuestMainMenu menu = LocationEntityBase<QuestMainMenu>.getInstance();
		if (menu != null && menu.isBattle && APEvent_QuestMainMenu.Is_Character_Acting)
		{
			total_time += Time.deltaTime;
		}
	}
}
