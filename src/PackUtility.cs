using UnityEngine;

/// <summary>
/// The game's byte cipher for its own keys and bundles. It is not rebuilt here: the bytes are left
/// as they are.
/// </summary>
public static class PackUtility
{
	static bool warned;

	public static void cryptDataFromKey(bool encrypt, byte[] data, int offset, int length, string key, bool enableCryptEX)
	{
		if (!warned) {
			warned = true;
			Debug.LogWarning("PackUtility.cryptDataFromKey: the game's cipher is not part of this build; data is left unchanged.");
		}
	}
}
