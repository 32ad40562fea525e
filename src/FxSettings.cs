/*
 * Describes one effect entry; getTime passes the double fx_time to the shared converter and
 * returns the float result.
 */
using UnityEngine;
using SMS;

[System.Serializable]
public class FxSettings : ISetting
{
    public string fx_block;
    public string fx_name;
    public string fx_type;
    public int fx_target;
    public bool fx_trans;
    public double fx_time;

    public float getTime
    {
        get
        {
            return ILoadJsonsUserConverter.ParseFloat(fx_time);
        }
    }
}
