using System;

/// <summary>
/// The sheet of an event login bonus, which ends at endDate.
/// </summary>
[Serializable]
public class EventLoginBonusSheet : LoginBonusSheet
{
	public MyDateTime endDate;
}
