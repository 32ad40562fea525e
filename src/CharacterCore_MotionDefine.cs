/// <summary>
/// Motion definitions of CharacterCore (named by CharacterCore.Damage.cs).
/// </summary>
public static class CharacterCore_MotionDefine
{
}
