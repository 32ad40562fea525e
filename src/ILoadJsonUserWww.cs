/// <summary>
/// Abstract ILoadJsonUserDefault&lt;T&gt; subtype that adds no members.
/// </summary>
public abstract class ILoadJsonUserWww<T>:ILoadJsonUserDefault<T>
	where T :class
{

}
