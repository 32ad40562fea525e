/*
 * Saved data record holding the owner's leader model name.
 */
using UnityEngine;

public class OwnerProfileLog : ISavedata
{
	public string LeaderModel { get; set; }
}
