/// <summary>
/// Child state of the Lobby_MonsterMaterial screen; it adds nothing to LLState_Lobby_ChildBase.
/// </summary>
public class LLState_Lobby_MonsterMaterial : LLState_Lobby_ChildBase<Lobby_MonsterMaterial> {
	public LLState_Lobby_MonsterMaterial(bool startup_setactive = false) : base(startup_setactive) {
	}
}
