/*
 * Snapshot of nine LoadPrefabs load settings. The constructor copies them in, loadSettingAsync
 * fills them, and getParams writes them back onto a LoadPrefabs and returns it.
 */
using System;
using System.Xml;

[Serializable]
public class UriPrefabsContainer
{
    public UriElements elements;
    public string basedirectory;
    public string decorator;
    public string assetbundle;
    /// <summary>
    /// Assignment shares the same XmlElement and parent references rather than copying them.
    /// </summary>
    public XmlElement childnode;
    public LoadPrefabs parent;
    public string selectNodeString;
    public string selectNodeStringWildcard;
    public bool isParent;

    public UriPrefabsContainer(LoadPrefabs s)
    {
        assetbundle = s.assetbundle;
        basedirectory = s.basedirectory;
        childnode = s.childnode;
        decorator = s.decorator;
        elements = s.elements;
        isParent = s.isParent;
        parent = s.parent;
        selectNodeString = s.selectNodeString;
        selectNodeStringWildcard = s.selectNodeStringWildcard;
    }

    public LoadPrefabs getParams(LoadPrefabs s)
    {
        // Every field is written back, so a null left in the container clears that value on s.
        s.assetbundle = assetbundle;
        s.basedirectory = basedirectory;
        s.childnode = childnode;
        s.decorator = decorator;
        s.elements = elements;
        s.isParent = isParent;
        s.parent = parent;
        s.selectNodeString = selectNodeString;
        s.selectNodeStringWildcard = selectNodeStringWildcard;
        return s;
    }
}
