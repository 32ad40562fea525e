/*
 * A serializable record of one particle style's settings, most values kept as text; the static
 * table method hands the lookup of a style's record to ParticleControllerGetter.
 */
using System;

/// <summary>
/// Settings of one particle style (key: style name; "common" holds the shared values).
/// </summary>
[Serializable]
public class Particlesetting : ISetting
{
	public string resource_directory;
	public string death_style_name;
	public string death_boss_style_name;
	public string damage_style_name;
	public string offset_anchor;
	public string to_offset_anchor;
	public string offset_angles;
	public string wait_time;
	public string move_time;
	public string from_position;
	public string to_position;
	public string rand_from_position;
	public string rand_to_position;
	public string tween_type;
	public string ease_type;
	public string interval_frame;
	public int execute_count;
	public bool isRealtime;
	public bool isParabola;
	public bool isTrace;
	public string audio_name;
	public string audio_type;
	public string audio_assetbundle;
	public float audio_wait_time;

	/// <summary>
	/// Takes a style name and returns whatever ParticleControllerGetter.table gives for it, so
	/// callers need no getter of their own.
	/// </summary>
	public static Particlesetting table(string style)
	{
		return ParticleControllerGetter.table(style);
	}
}
