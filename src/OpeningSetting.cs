using System;
using System.Xml.Serialization;

/// <summary>
/// Serializable pair of bundle and resource names, matching the openingSetting fields that the boot
/// state's tutorial loader reads.
/// </summary>
[Serializable]
public class OpeningSetting
{
    public string movie_bundle;
    public string movie_resource;
}
