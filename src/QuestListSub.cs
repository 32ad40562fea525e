using System;

/// <summary>
/// Master row of one quest of a part; isEnabled and challengeFlags are set from the user's quest state.
/// </summary>
[Serializable]
public class QuestListSub : QuestInfo
{
	public string name;
	public int level;
	public int stamina;
	public bool isEnabled;
	public QuestListSubTrn.ChallengeFlags challengeFlags = new QuestListSubTrn.ChallengeFlags();
}
