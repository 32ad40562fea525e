using System;

/// <summary>
/// The quest that the user played last.
/// </summary>
[Serializable]
public class QuestLastInfo : QuestInfo
{
}
