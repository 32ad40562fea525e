/// <summary>
/// Stage parameters when the quest gives none: the stage number and a turn cap that a
/// real-time battle does not reach.
/// </summary>
public class BattleStageParamsDefault : IBattleStageParams
{
	public class Info
	{
		public int stage;
		public int max_turn;
	}

	public const int default_max_turn = 999;

	Info _info;
	public Info info { get { return _info; } }

	public BattleStageParamsDefault(int stage)
	{
		_info = new Info { stage = stage, max_turn = default_max_turn };
	}
}
