/*
 * Pairs a weapon name with a call frame number.
 */
using UnityEngine;

using SMS;

public class SkillWeaponSet : ISetting
{
    public int call_frame;
    public string weapon;
}
