/*
 * Serializable tutorial quest defaults: map, part, quest and level 1, with six inventory ids.
 */
using System;

[Serializable]
public class TutorialUserData
{
	public int mapId = 1;
	public int partId = 1;
	public int questId = 1;
	public int questLevel = 1;
	public int[] inventoryIds = new int[]{100110001, 100110001, 100110001, 100110001, 100110001, 100110001};
}
