using System;

/// <summary>
/// A login bonus sheet: its prizes by stamp, the stamps got so far and today's and tomorrow's stamp.
/// </summary>
[Serializable]
public class LoginBonusSheet : ISetting
{
	public string bonusName;
	public int stamp;
	public int now_stamp_number;
	public int next_stamp_number;
	public StampData[] bonus_prize_list = new StampData[0];
}
