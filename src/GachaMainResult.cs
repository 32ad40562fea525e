using System;
using System.Collections.Generic;

/// <summary>
/// The answer of GachaMain: the monsters drawn, each marked when the user had none of it before.
/// </summary>
[Serializable]
public class GachaMainResult : ISetting
{
	[Serializable]
	public class GachaResult
	{
		public int inventoryId;
		public int userInventoryId;
		public bool newFlag;
	}
	public List<GachaResult> gachaResult = new List<GachaResult>();
}
