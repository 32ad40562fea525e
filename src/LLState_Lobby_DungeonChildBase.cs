/// <summary>
/// Dungeon panel state: a lobby child that the dungeon tab shows one at a time.
/// </summary>
public class LLState_Lobby_DungeonChildBase<T> : LLState_Lobby_ChildBase<T> where T : LocationEntityBase<T>
{
	public LLState_Lobby_DungeonChildBase() : base(false)
	{
	}
}
