/// <summary>
/// Actions of LoadPrefabsDecorator
/// </summary>
public abstract class IActionsOfVALVORIA
{
	public ILoadPrefabsDecorator VALVORIA;

	public abstract void PreAction();

	public abstract void PostAction();

	public abstract void OnLoad();

	public abstract void setLLState();

	public void setVALVORIA(ILoadPrefabsDecorator c)
	{
		this.VALVORIA = c;
	}

	/// <summary>
	/// A shallow copy: the clone shares the same VALVORIA reference until setVALVORIA is called on it.
	/// </summary>
	public IActionsOfVALVORIA clone()
	{
		return base.MemberwiseClone() as IActionsOfVALVORIA;
	}
}
