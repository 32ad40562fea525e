/*
 * Sound player location with nothing beyond LocationDefault.
 */
using UnityEngine;
using Utility;

public class SoundPlayer : LocationDefault<SoundPlayer> {
	public SoundPlayer()
	{
	}
}
