/// <summary>
/// Names of the lobby's stage assets in the banner bundles.
/// </summary>
public static class LLBundle
{
	public const string StageAsset_Tort = "StageAsset_Tort";
}
