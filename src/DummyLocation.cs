/*
 * A location that names no auto component and keeps no message entries.
 */
using UnityEngine;

public class DummyLocation : LocationDefault<DummyLocation>
{
	#region 必要なメモリ
	public override string AutoComponentName() {return null;}
	public override void setMessageTable(){}
	#endregion
}
