using UnityEngine;

/// <summary>
/// The game's text cipher for its saved lists. It is not rebuilt here: the text is kept as it is.
/// </summary>
public static class StringEncryption
{
	public static string encode(string key, string text)
	{
		Debug.LogWarning("StringEncryption.encode: the game's cipher is not part of this build; text is kept unchanged.");
		return text;
	}
}
