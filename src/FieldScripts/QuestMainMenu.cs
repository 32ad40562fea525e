namespace FieldScripts
{
	/// <summary>
	/// Battle field names that CameraEntity_Default reads: the default battle camera kind.
	/// </summary>
	public static class QuestMainMenu
	{
		public static class CameraType
		{
			public const BattleCameraSwitchSetting.Cameratype Default = 0;
		}
	}
}
