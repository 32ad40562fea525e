using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Master of the messages that tell of newly opened maps and quests.
/// </summary>
public class LoadJsons_QuestMessage : ILoadJsonUserDefault<QuestMessage>
{
	public Dictionary<string, QuestMessage> getTargetList(QuestMessage.targetname target)
	{
		return GetAll().Where(c => c.Value.target == target).ToDictionary(c => c.Key, c => c.Value);
	}
}
