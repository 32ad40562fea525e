/*
 * Plain data holding a start and an end time.
 */
using UnityEngine;
using SMS;

[System.Serializable]
public class TransSettings : ISetting
{
    public float start_time;
    public float end_time;
}
