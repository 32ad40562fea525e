/*
 * Plain data: sound clip name, call time, loop flag and loop time.
 */
using UnityEngine;
using SMS;

[System.Serializable]
public class SoundSettings : ISetting
{
    public string clip_name;
    public float call_time;
    public bool is_loop;
    public float loop_time;
}
