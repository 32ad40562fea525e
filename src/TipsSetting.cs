/// <summary>
/// Inspector settings of the loading tips; no caller reads a value of it yet.
/// </summary>
[System.Serializable]
public class TipsSetting
{
}
