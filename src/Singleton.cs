/// <summary>
/// One shared instance of T, made on first use and dropped by ClearInstance.
/// </summary>
public class Singleton<T> where T : class, new()
{
	static T instance;

	public static T GetInstance()
	{
		if (instance == null) {
			instance = new T();
		}
		return instance;
	}

	public static void ClearInstance()
	{
		instance = null;
	}
}
