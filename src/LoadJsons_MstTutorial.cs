using System.Linq;

/// <summary>
/// Master of the tutorial story scenes, in the order they play.
/// </summary>
public class LoadJsons_MstTutorial : ILoadJsonUserDefault<MstTutorial>
{
	/// <summary>
	/// The scene ids, or null before the master is loaded.
	/// </summary>
	public static int[] tutorialIds
	{
		get {
			var loader = GetInstance();
			if (loader == null || loader.GetAll().Count == 0) return null;
			return loader.GetAll().Values.Select(c => c.event_id).ToArray();
		}
	}
}
