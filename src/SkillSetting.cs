/*
 * Carries one skill's settings as public fields, with range vectors stored as strings and camera
 * names resolved by getters. getRangeSize and getRangeOffset hand the comma strings to the shared
 * Vector3 parser on each read. getSuperAttackCamera resolves the camera through a two-level
 * fallback.
 */
using UnityEngine;
using SMS;

[System.Serializable]
public class SkillSetting : ISetting
{
    public string skill_name;
    public string skill_explain_text;
    public int skill_cost;
    public string motion;
    public int common_type;
    public string abnormal;
    public string comboskill;
    public string hit_motion;
    public int attribute;
    public int attribute_damage_rate;
    public int skill_type;

    public int range_type;
    public string range_object;
    public string range_object_e;
    /// <summary>
    /// Initial values use the comma-separated form that getRangeSize and getRangeOffset parse.
    /// </summary>
    public string range_size = "1,1,1";
    public string range_offset = "0,0,0";
    public int damage_flg;
    public int direct_damage;
    public int indirect_damage;
    public int self_damage;
    public FxSettings[] skill_start_fxs;
    public FxSettings[] skill_hit_fxs;
    public TransSettings[] trans_settings;
    public SoundSettings[] skill_sounds;
    public SkillHitSet[] skill_hit_set;
    public SkillWeaponSet[] skill_weapon_set;
    public int hit_frame;
    public float motion_distance;
    public float range_distance;

    public string skill_camera;                         //カメラタイプ
    public string skill_finish_camera;                  //カメラタイプ
    
    public Vector3 getRangeSize
    {
        get
        {
            return ILoadJsonsUserConverter.ParseVector3(range_size);
        }
    }
    public Vector3 getRangeOffset
    {
        get
        {
            return ILoadJsonsUserConverter.ParseVector3(range_offset);
        }
    }

    /// <summary>
    /// 必殺技でカメラタイプ指定が無い時用
    /// </summary>
    private string skill_cameratype_super
    {
        get
        {
            // An empty skill_camera falls back to the name of CameraOrder.skill_default.
            return string.IsNullOrEmpty(skill_camera) ?
            CameraEntity_Default.CameraOrder.skill_default.ToString() : skill_camera;

        }
    }

    private string skill_cameratype_super_finish
    {
        get
        {
            // Falls back to the non-finish result: with skill_camera "A" and no finish camera,
            // getSuperAttackCamera(true) returns "A"; with both empty it returns "skill_default".
            return string.IsNullOrEmpty(skill_finish_camera) ?
                skill_cameratype_super : skill_finish_camera;
        }
    }

    public string getSuperAttackCamera(bool isFinish)
    {
        return isFinish ? skill_cameratype_super_finish : skill_cameratype_super;
    }
}
