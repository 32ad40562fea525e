/*
 * Lobby screen that keeps its pre-action unfinished until monster library data is ready. It first
 * reloads that data when MonsterManager's instance reports isReloaded; otherwise it marks the data
 * ready at once.
 */
using UnityEngine;

public class Lobby_MonsterZukan : Lobby_Basic<Lobby_MonsterZukan>
{
	[SerializeField]
	bool isLibraryDataLoaded = false;

	public Lobby_MonsterZukan()
	{
	}

	public override void AutoComponentPreAction ()
	{
		if (LocationEntityBase<MonsterManager> .getInstance ().isReloaded) {
			MonsterManager.loadLibraryData( () => {
				isLibraryDataLoaded = true;
			});
		} else {
			isLibraryDataLoaded = true;
		}

		base.AutoComponentPreAction ();
	}

	public override bool AutoComponentPreActionFinished ()
	{
		return isLibraryDataLoaded && base.AutoComponentPreActionFinished ();
	}
}
