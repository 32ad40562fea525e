/*
 * Reads particle effect tuning from the Particlesetting table. Every per-style accessor looks up
 * its row by style name on each call and converts text fields into vectors, floats or tween
 * methods. Shared values such as the resource directory come from the row named "common". Values
 * are parsed on each read, not cached, so table changes show up on the next access.
 */
using UnityEngine;
using LitJson;


public class ParticleControllerGetter : ISettingGetter<Particlesetting>
{
	static Particlesetting common
	{
		get
		{
			return Particlesetting.table("common");
		}
	}

	public static string resource_directory { get { return common.resource_directory; } }
	public static string death_style_name { get { return common.death_style_name; } }
	public static string death_boss_style_name { get { return common.death_boss_style_name; } }
	public static string damage_style_name { get { return common.damage_style_name; } }
	public static Vector3 offset_anchor(string style){ return Particlesetting.table(style).offset_anchor.ParseVector3() ; }
	public static Vector3 wait_time(string style) { return Particlesetting.table(style).wait_time.ParseVector3(); }
	public static Vector3 move_time(string style) { return Particlesetting.table(style).move_time.ParseVector3(); }
	public static Vector3 from_position(string style) { return Particlesetting.table(style).from_position.ParseVector3(); }
	public static Vector3 to_position(string style) { return Particlesetting.table(style).to_position.ParseVector3(); }
	public static UITweener.Method tween_type(string style) { return Particlesetting.table(style).tween_type.ParseTweener(); }
	public static float interval_frame(string style) { return Particlesetting.table(style).interval_frame.ParseFloat(); }
	public static int execute_count(string style) { return Particlesetting.table(style).execute_count; }
	public static Vector3 rand_from_position(string style) { return Particlesetting.table(style).rand_from_position.ParseVector3(); }
	public static Vector3 rand_to_position(string style) { return Particlesetting.table(style).rand_to_position.ParseVector3(); }
	public static Vector3 offset_angles(string style) { return Particlesetting.table(style).offset_angles.ParseVector3(); }
	public static bool isRealtime(string style) { return Particlesetting.table(style).isRealtime; }
	public static bool isParabola(string style) { return Particlesetting.table(style).isParabola; }
	public static Vector3 to_offset_anchor(string style) { return Particlesetting.table(style).to_offset_anchor.ParseVector3(); }
	public static bool isTrace(string style) { return Particlesetting.table(style).isTrace; }
	/// <summary>
	/// Enum.Parse converts the stored name into an iTween.EaseType and throws ArgumentException if
	/// the name does not match a member.
	/// </summary>
	public static iTween.EaseType ease_type(string style) { return (iTween.EaseType)(int)System.Enum.Parse(typeof(iTween.EaseType), Particlesetting.table(style).ease_type); }
}
