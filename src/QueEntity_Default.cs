using System;

/// <summary>
/// Default que entity.
/// </summary>
public class QueEntity_Default:IQueEntity
{
	public QueEntity_Default(Action e)
	{
		action = e ;
	}
	Action action { get; set; }
	/// <summary>
	/// Runs the wrapped action; a null action throws here.
	/// </summary>
	public void Execute()
	{
		action();
	}
}
