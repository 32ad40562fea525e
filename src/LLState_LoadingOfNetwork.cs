/// <summary>
/// Additive state that keeps the loading view shown while it is open.
/// </summary>
public class LLState_LoadingOfNetwork : LLState_Base<DummyLocation>
{
	object hundle;

	public LLState_LoadingOfNetwork()
	{
		hundle = "LLState_LoadingOfNetwork." + GetHashCode();
	}

	public override void Execute()
	{
		LoadBase.isLoading(true, hundle);
		base.Execute();
	}

	public override void Close()
	{
		LoadBase.isLoading(false, hundle);
		base.Close();
	}

	public override void OnBackButton()
	{
	}
}
