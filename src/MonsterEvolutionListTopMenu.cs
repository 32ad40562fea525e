using UnityEngine;

/// <summary>
/// Top menu of the evolution list: title, sort and filter, and back to the monster menu.
/// </summary>
public class MonsterEvolutionListTopMenu : TrnMonsterListTopMenuBase
{
	private MonsterEvolution evolutionRoot;

	/// <summary>
	/// Shows the title again, as the list may have changed.
	/// </summary>
	public void UpdateMenu()
	{
		var titletext = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.EvolutionListTitle");
		if (!string.IsNullOrEmpty(titletext)) SetTitle(titletext);
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		// The menu is a direct child of the evolution screen and registers itself there.
		evolutionRoot = transform.parent.GetComponent<MonsterEvolution>();
		if (evolutionRoot != null) {
			evolutionRoot.SetEvolutionListTopMenu(this);
		}
		SetBackButtonMethod(gameObject, "OnBackToMonster");
		UpdateMenu();
	}

	void OnBackToMonster()
	{
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_Monster));
	}
}
