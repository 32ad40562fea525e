/// <summary>
/// Parameters of a battle stage.
/// </summary>
public interface IBattleStageParams
{
	BattleStageParamsDefault.Info info { get; }
}
