/// <summary>
/// IntelliSenseでstatic表示されないConstの代替え機能のABC
/// </summary>
public abstract class UriOfBase
{
	/// <summary>
	/// Values follow declaration order, so elements is 0 and decorat is 6.
	/// </summary>
	public enum key{
		elements,
		position,
		rotation,
		scale,
		name,
		basedir,
		decorat,
	}
}
