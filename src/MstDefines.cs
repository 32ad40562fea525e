/*
 * Serializable record of int-keyed and string-keyed lookup tables plus two strings, with no logic
 * of its own; every table starts empty at construction, and readers look values up directly.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Common master defines (row "common"): sprites and values by attribute or rarity, list button texts.
/// </summary>
[Serializable]
public class MstDefines : ISetting
{
	public IntKeyDictionary<string> attribute_sprite = new IntKeyDictionary<string>();
	public IntKeyDictionary<string> icon_type = new IntKeyDictionary<string>();
	/// <summary>
	/// ParameterQuestIcon reads this with a character's attribute as the key, and only after
	/// ContainsKey confirms the entry.
	/// </summary>
	public IntKeyDictionary<string> icon_type_sprite = new IntKeyDictionary<string>();
	public IntKeyDictionary<string> rares_base_sprite = new IntKeyDictionary<string>();
	public IntKeyDictionary<string> card_bg_rare_sprite = new IntKeyDictionary<string>();
	public IntKeyDictionary<string> card_frame_rare_sprite = new IntKeyDictionary<string>();
	public IntKeyDictionary<int> rares_tp_base = new IntKeyDictionary<int>();
	public IntKeyDictionary<int> rares_spirits = new IntKeyDictionary<int>();
	public IntKeyDictionary<int> cooperation_slot = new IntKeyDictionary<int>();
	/// <summary>
	/// Keyed by string rather than int, unlike the tables above.
	/// </summary>
	public Dictionary<string, string> sort_button = new Dictionary<string, string>();
	public Dictionary<string, string> filter_button = new Dictionary<string, string>();
	public string invite_banner_string;
	public string invite_urlid_string;
}
