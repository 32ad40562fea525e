/// <summary>
/// The row table's plain add, which the generic Add and setParams call.
/// </summary>
public partial class ILoadJsonUserDefault<T>
{
	public virtual void Add(string k, T v){
		data[k] = v;
	}
}
