/*
 * Holds clip names for each motion slot plus hit values kept as strings. The get_ properties parse
 * those strings on each read. They choose the plain or the "2" variant by isBound and fall back to
 * DevelopPlayerSettings.instance values when the chosen string is null or empty.
 */
using SMS;

[System.Serializable]
public class MotionSetting : ISetting
{
    //全てnullを許容
    public bool isBound;

    /// <summary>
    /// CheckMotion looks these up as properties by the MOTION enum names, so renaming one requires
    /// renaming the enum member too.
    /// </summary>
    public string idle { get; set; }
    public string charge { get; set; }
    public string move { get; set; }
    public string brake { get; set; }
    public string turn { get; set; }
    public string gutspose { get; set; }
    public string gutspose_loop { get; set; }
    public string preskill { get; set; }
    public string wave_win { get; set; }
    public string damage01 { get; set; }
    public string damage02 { get; set; }
    public string damage03 { get; set; }
    public string damage04 { get; set; }
    public string damage05 { get; set; }
    public string death { get; set; }
    public string death_loop { get; set; }
    public string stand_up { get; set; }
    public string shattered { get; set; }
    public string shattered_landing { get; set; }
    public string shattered_death { get; set; }
    public string shattered_wall { get; set; }
    public string spin { get; set; }
    public string spin_loop { get; set; }
    public string attack01 { get; set; }
    public string attack02 { get; set; }
    public string attack03 { get; set; }
    public string attack04 { get; set; }
    public string attack05 { get; set; }
    public string attack06 { get; set; }
    public string attack07 { get; set; }
    public string attack08 { get; set; }
    public string attack09 { get; set; }
    public string attack10 { get; set; }
    public string attack11 { get; set; }
    public string attack12 { get; set; }
    public string attack13 { get; set; }
    public string attack14 { get; set; }
    public string attack15 { get; set; }
    public string skill01 { get; set; }
    public string skill02 { get; set; }
    public string skill03 { get; set; }
    public string skill04 { get; set; }
    public string skill05 { get; set; }
    public string skill06 { get; set; }
    public string skill07 { get; set; }
    public string skill08 { get; set; }
    public string skill09 { get; set; }
    public string skill10 { get; set; }
	public string figurepose01 { get; set; }
	public string figurepose02 { get; set; }
	public string figurepose03 { get; set; }
	public string figurepose04 { get; set; }
	public string figurepose05 { get; set; }
	public string figurepose06 { get; set; }
	public string figurepose07 { get; set; }
	public string figurepose08 { get; set; }
	public string figurepose09 { get; set; }
	public string figurepose10 { get; set; }
    public string enchant { get; set; }
    public string evolution { get; set; }
    public string change_in { get; set; }
    public string change_out { get; set; }

    /// <summary>
    /// Empty or null means use the DevelopPlayerSettings default; any other text must parse as a
    /// number or the getter throws.
    /// </summary>
    public string hittimescale;
    public string hittimescale2;
    public string hitstopcount;
    public string hitstopcount2;
    public string hittiming;
    public string hittiming2;

    public float get_hittimescale
    {
        get
        {
            // With isBound true only hittimescale2 is read: an empty hittimescale2 falls to
            // hitSceneTimescale2 even when hittimescale is set. Example: isBound false and
            // hittimescale "0.5" gives 0.5.
            return isBound ?
                string.IsNullOrEmpty(hittimescale2) ? DevelopPlayerSettings.instance.hitSceneTimescale2 : float.Parse(hittimescale2)
                :
                string.IsNullOrEmpty(hittimescale) ? DevelopPlayerSettings.instance.hitSceneTimescale : float.Parse(hittimescale);
        }
    }
    public int get_hitstopcount
    {
        get
        {
            // Same selection as get_hittimescale but parsed as int, so text such as "2.5" throws
            // instead of rounding.
            return isBound ?
                string.IsNullOrEmpty(hitstopcount2) ? DevelopPlayerSettings.instance.hitSceneStopcount2 : int.Parse(hitstopcount2)
                :
                string.IsNullOrEmpty(hitstopcount) ? DevelopPlayerSettings.instance.hitSceneStopcount : int.Parse(hitstopcount);
        }
    }
    public float get_hittiming
    {
        get
        {
            return isBound ?
                string.IsNullOrEmpty(hittiming2) ? DevelopPlayerSettings.instance.hitImpactTiming2 : float.Parse(hittiming2)
                :
                string.IsNullOrEmpty(hittiming) ? DevelopPlayerSettings.instance.hitImpactTiming : float.Parse(hittiming);
        }
    }

    //シャローコピーを返す
    public MotionSetting Clone()
    {
        // A shallow copy is independent here because every field is a string or a bool, so setting
        // a value on the clone leaves the original unchanged.
        return (MotionSetting)this.MemberwiseClone();
    }
}
