namespace Utility
{
	/// <summary>
	/// An int value held by reference (shared between the settings that point to it).
	/// </summary>
	[System.Serializable]
	public class CryptInt
	{
		public int Param;

		public CryptInt(int value)
		{
			Param = value;
		}

		public override string ToString()
		{
			return Param.ToString();
		}
	}
}
