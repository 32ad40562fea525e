/*
 * Plain data: a motion name, frame counts, a loop flag and effect settings.
 */
using UnityEngine;
using SMS;

public class SkillHitSet : ISetting
{
    public string motion;
    public int call_frame;
    public FxSettings[] skill_hit_fxs;
    public bool is_loop;
    public int repeat_frame;
    public int end_frame;
}
