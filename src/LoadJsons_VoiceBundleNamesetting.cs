/// <summary>
/// Setting of which bundle holds each character's voices.
/// </summary>
public class LoadJsons_VoiceBundleNamesetting : ILoadJsonUserDefault<VoiceBundleNamesetting>
{
}
