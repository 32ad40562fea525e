using System.Collections;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// Battle icon plate of one deck slot: shows the slot's character icon and type, and binds the
/// plate, its icon and its character core in the Quest icon list.
/// </summary>
public class ParameterQuestIcon : MonoBehaviour
{
	public static ParameterQuestIcon instantce;

	public string currentCharacterIndex;

	public IconController icon_controller { get { return GetComponent<IconController>(); } }

	void Awake()
	{
		instantce = this;
		if (LocationEntityBase<Quest>.getInstance() != null)
		{
			LocationEntityBase<Quest>.getInstance().IconComponents.Add(this);
		}
	}

	void OnDestroy()
	{
		if (instantce == this)
		{
			instantce = null;
		}
		if (LocationEntityBase<Quest>.getInstance() != null)
		{
			LocationEntityBase<Quest>.getInstance().IconComponents.Remove(this);
		}
	}

	/// <summary>
	/// A new character on this plate: its icon, and the binding to its core on the field.
	/// </summary>
	public void LoadChangeChara(CharacterSetting cs, UISprite sprite, Transform hp_gauge, Transform type_icon)
	{
		LoadChangeIcon(cs, sprite, hp_gauge, type_icon);
		GameObject player = ObjectPlayer.GetAllPlayerList().FirstOrDefault(c => c != null && c.name == cs.deckindex);
		if (player != null)
		{
			Reposition(player, cs);
		}
	}

	/// <summary>
	/// Shows the character's icon and unit type on this plate.
	/// </summary>
	public void LoadChangeIcon(CharacterSetting cs, UISprite sprite, Transform hp_gauge, Transform type_icon)
	{
		UIAtlas atlas = registerIcon(cs, sprite);
		if (sprite != null)
		{
			if (atlas != null)
			{
				sprite.atlas = atlas;
			}
			sprite.spriteName = cs.icon_name;
		}
		if (type_icon != null)
		{
			UISprite type = type_icon.GetComponent<UISprite>();
			MstDefines defines = MstDefinesGetter.GetCommon();
			if (type != null && defines != null && defines.icon_type_sprite.ContainsKey(cs.attribute))
			{
				type.spriteName = defines.icon_type_sprite[cs.attribute];
			}
		}
	}

	/// <summary>
	/// This plate now stands for the deck slot: its icon atlas and texture go to the Quest list.
	/// </summary>
	UIAtlas registerIcon(CharacterSetting cs, UISprite sprite)
	{
		currentCharacterIndex = cs.deckindex;
		Quest quest = LocationEntityBase<Quest>.getInstance();
		UIAtlas atlas = SystemBase<IconResManager>.Instance == null ? null : SystemBase<IconResManager>.Instance.GetChrAtlas(cs.icon_name, cs.rare);
		if (quest != null)
		{
			if (atlas != null)
			{
				quest.AddNewQuestIcon(this, atlas);
			}
			UITexture texture = sprite == null ? null : sprite.GetComponent<UITexture>();
			Texture tex = texture != null && texture.mainTexture != null ? texture.mainTexture
				: (atlas != null && atlas.spriteMaterial != null ? atlas.spriteMaterial.mainTexture : null);
			// Else the character's icon from the battle icon bundle.
			if (tex == null && !string.IsNullOrEmpty(cs.icon_name))
			{
				tex = new FactoryAssetFromAssetBundle<Texture>().load(LoaderSetting.battleicon_asset, cs.icon_name);
			}
			if (tex != null)
			{
				quest.AddNewQuestIcon(this, tex);
			}
		}
		return atlas;
	}

	/// <summary>
	/// Registers the icon of the deck slot's character on this plate.
	/// </summary>
	public void LoadCharacterIconByParameter(string deckindex)
	{
		CharacterSetting cs = ILoadJsonUserDefault<CharacterSetting>.GetInstance().Get(deckindex);
		if (cs != null)
		{
			registerIcon(cs, null);
		}
	}

	/// <summary>
	/// The deck slot's character takes this plate: it comes out where the given character stood
	/// (unless it is the first one) and is bound to the plate.
	/// </summary>
	public void CharacterInitialization(string deckindex, int wave, CharacterCore from, bool isFirst)
	{
		GameObject player = ObjectPlayer.GetAllPlayerList().FirstOrDefault(c => c != null && c.name == deckindex);
		if (player == null)
		{
			// A rear member of the deck, not on the field yet, comes out as the stage's players do, then takes this plate.
			if (!isFirst && ILoadJsonUserDefault<CharacterSetting>.GetInstance().Get(deckindex) != null)
			{
				StartCoroutine(comeOut(deckindex, wave, from));
			}
			return;
		}
		if (!isFirst && from != null)
		{
			player.transform.position = from.transform.position;
			player.transform.rotation = from.transform.rotation;
		}
		player.SetActive(true);
		LoadCharacterIconByParameter(deckindex);
		CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(player);
		if (core != null)
		{
			Reposition(player, core.character_setting);
		}
	}

	IEnumerator comeOut(string deckindex, int wave, CharacterCore from)
	{
		var element = new XmlDocument();
		element.LoadXml(string.Format("<content><elements><item name=\"{0}\" decorat=\"VALVORIAPlayer\" linkid=\"{0}\" /></elements></content>", deckindex));
		LoadPrefabs loader = LoaderAttatch.CreateAutoComponentObject(LocationEntityBase<Quest>.getInstance().gameObject, false).AddComponent<LoadPrefabs>();
		loader.childnode = element.DocumentElement;
		loader.Execute();
		while (!ObjectPlayer.GetAllPlayerList().Any(c => c != null && c.name == deckindex))
		{
			yield return true;
		}
		CharacterInitialization(deckindex, wave, from, false);
	}

	/// <summary>
	/// On a resumed quest the front plate takes the character again.
	/// </summary>
	public void SetGaugeAndTypesByResume(GameObject character)
	{
		CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(character);
		if (core == null)
		{
			return;
		}
		LoadCharacterIconByParameter(character.name);
		Reposition(character, core.character_setting);
	}

	/// <summary>
	/// Before a wave's players are placed again, every plate drops its old core.
	/// </summary>
	public void RepositionReady()
	{
		Quest quest = LocationEntityBase<Quest>.getInstance();
		if (quest == null)
		{
			return;
		}
		foreach (var icon in quest.questIcons)
		{
			icon.changed = false;
		}
	}

	/// <summary>
	/// Binds the plate of the character's deck slot to the character on the field.
	/// </summary>
	public void Reposition(GameObject plr, CharacterSetting cs)
	{
		Quest quest = LocationEntityBase<Quest>.getInstance();
		CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(plr);
		if (quest == null || core == null)
		{
			return;
		}
		ParameterQuestIcon icon = quest.IconComponents.FirstOrDefault(c => c != null && c.currentCharacterIndex == cs.deckindex);
		if (icon == null)
		{
			return;
		}
		quest.AddNewQuestIcon(icon, core);
		core.icon_component = icon;
		core.icon_object = icon.gameObject;
	}

	/// <summary>
	/// Puts a copy of the HP gauge template over a character at the given offset: the character's
	/// HP gauge.
	/// </summary>
	public static GameObject setGauge(GameObject character, GameObject gauge, Vector3 offset)
	{
		if (character == null || gauge == null)
		{
			return null;
		}
		GameObject copy = FactoryPrefab.Create(gauge, character);
		copy.transform.localPosition = offset;
		copy.SetActive(true);
		GaugeController controller = ObjectCharacterTemp.GetTemp<GaugeController>(character);
		if (controller != null)
		{
			controller.AttachGauge(GaugeController.GaugeType.hp, copy);
		}
		return copy;
	}
}
