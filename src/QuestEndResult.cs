using System;
using System.Collections.Generic;

/// <summary>
/// The answer of QuestEnd: the challenge rewards got now and those got before.
/// </summary>
[Serializable]
public class QuestEndResult : ISetting
{
	public List<QuestTresure> challengeRewardList;
	public List<QuestTresure> alreadyChallengeList;
}
