/// <summary>
/// Single-method contract: the implementer does its work when Execute is called.
/// </summary>
public interface IQueEntity
{
	void Execute ();
}
