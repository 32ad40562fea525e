/// <summary>
/// Move definitions of CharacterCore (named by CharacterCore_2.cs).
/// </summary>
public static class CharacterCore_MoveDefine
{
}
