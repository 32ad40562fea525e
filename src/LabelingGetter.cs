/*
 * Reads labeling settings for each style name from a setting table and caches each style's record
 * on first use, with a separate cache for the "common" record. Most getters parse a stored string
 * field into a Vector3 or a tween method on every call; only the raw record is cached. Reset
 * empties both caches so the next lookup reloads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ラベリング設定
/// </summary>
public class LabelingGetter : ISettingGetter <Labelingsetting>
{
	/// <summary>
	/// Per-style cache; a style is not read again until Reset.
	/// </summary>
	static Dictionary <string, Labelingsetting> _data = new Dictionary <string, Labelingsetting> ();
	static Labelingsetting _common = null;


    /// <summary>
    /// Static field initializers run once at type initialization, so these load the common record
    /// immediately and keep their values after Reset.
    /// </summary>
    public static string add_damage_string_forplayer = LabelingGetter.common.add_damage_string_forplayer;
    public static string add_damage_string_forenemy = LabelingGetter.common.add_damage_string_forenemy;



	static Labelingsetting data(string style) {
		// Whatever table returns for a new style is cached, so the next lookup of that style
		// returns the same record.
		if (!_data.ContainsKey (style)) {
			_data [style] = LabelingGetter.table (style);
		}
		return _data [style];
	}

    static Labelingsetting common {
        get {
            if (null == _common) {
                // Loaded through the base class table under the key "common".
                _common =  ISettingGetter<Labelingsetting>.table ("common");
            }
            return _common;
        }
    }

    public static UITweener.Method bounces (string style) {
		// The string is parsed again on every call; only the record is cached.
		return ILoadJsonsUserConverter.ParseTweener (data(style).bounces);
	}

	public static Vector3 movetime (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).movetime);
    }

    public static Vector3 from_position (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).from_position);
    }

    public static Vector3 to_position (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).to_position);
    }

    public static string label_string (string style) {
		return data(style).label_string;
	}

	public static Vector3 label_scale (string style) {
		return ILoadJsonsUserConverter.ParseVector3 (data(style).label_scale);
	}

	public static Vector3 offset_position_base (string style) {
		return ILoadJsonsUserConverter.ParseVector3 (data(style).offset_position_base);
	}

	public static Vector3 rand_position (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).rand_position);
    }

    public static Vector3 from_position_far (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).from_position_far);
    }

    public static Vector3 to_position_far (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).to_position_far);
    }

    public static Vector3 label_scale_far (string style) {
        return ILoadJsonsUserConverter.ParseVector3 (data(style).label_scale_far);
    }

    public static Vector3 offset_position_base_far (string style)
    {
        return ILoadJsonsUserConverter.ParseVector3 (data (style).offset_position_base_far);
    }

    public static Vector3 rand_position_far (string style)
    {
        return ILoadJsonsUserConverter.ParseVector3 (data (style).rand_position_far);
    }

    public static string GetDamageStringForPlayer(string style)
    {
        // The per-style counterpart to the common-level static strings above.
        return data(style).add_damage_string_forplayer;
    }
    public static string GetDamageStringForEnemy(string style)
    {
        return data(style).add_damage_string_forenemy;
    }

	public static void Reset ()
	{
		// The two static strings stay as they were first loaded, since they are fields and not
		// lookups.
		_common = null;
		_data.Clear ();
	}
}
