/*
 * Declares a subclass of SaveJsonData whose only member is an empty constructor.
 */
using UnityEngine;
using LLCommon;

public class ABSettingSaveJsonData:SaveJsonData
{
	public ABSettingSaveJsonData()
	{
	}
}
