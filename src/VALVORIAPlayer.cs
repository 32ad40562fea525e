using System.Collections;
using UnityEngine;

/// <summary>
/// A player character of the deck: the element's linkid is its deck index. The model comes from the
/// deck character's bundle, and the character is set up from the deck (CharacterCore.SetupDeckInfo).
/// Uses only the fixed component list, skipping the base AddComponentList.
/// </summary>
public class VALVORIAPlayer : VALVORIADefault
{
	private CharacterSetting deck;

	public VALVORIAPlayer ()
	{
	}

	protected override void SetTransform ()
	{
		base.SetTransform ();
	}
	
	protected override void AddComponentList ()
	{
		AddComponentFixList ();

		if (deck != null) {
			newpref.tag = Define._tag_players;
			newpref.name = deck.deckindex;
			LocationEntityBase<Quest>.getInstance ().StartCoroutine (setStatus (newpref, newpref.AddComponent<CharacterCore> (), deck));
		}
	}

	/// <summary>
	/// Once the battle screen's object controller is there (the skill preloads its space), the
	/// character is set up from the deck; once the status screen is built: the player's HP gauge,
	/// and the first free icon plate takes the player's deck slot.
	/// </summary>
	static IEnumerator setStatus (GameObject player, CharacterCore core, CharacterSetting deck)
	{
		while (SystemBase<BattleObjectController>.Instance == null) {
			yield return true;
		}
		core.SetupDeckInfo (deck);
		core.UpdateSetupFlg ();
		while (ParameterQuestIconInstance.getInstance () == null || ParameterQuestIconInstance.getInstance ().HealthGaugePly == null) {
			yield return true;
		}
		ParameterQuestIcon.setGauge (player, ParameterQuestIconInstance.getInstance ().HealthGaugePly, new AttackMenusetting_Getter (null).player_health_gauge_offset);
		foreach (var plate in LocationEntityBase<Quest>.getInstance ().IconComponents) {
			if (string.IsNullOrEmpty (plate.currentCharacterIndex)) {
				plate.CharacterInitialization (player.name, 0, null, true);
				break;
			}
		}
	}
	
	public override void preAction ()
	{
		deck = ILoadJsonUserDefault<CharacterSetting>.GetInstance ().Get (element.linkid);
		if (deck != null) {
			element.assetbundle = deck.bundle;
			element.resource = deck.resource;
		}
		base.preAction ();
	}
	
	public override void PostAction ()
	{
		base.PostAction ();
	}
}
