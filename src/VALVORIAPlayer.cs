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
			var core = newpref.AddComponent<CharacterCore> ();
			core.SetupDeckInfo (deck);
			core.UpdateSetupFlg ();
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
