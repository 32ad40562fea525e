/*
 * Same lookup as UriScenes: the document named after the target and the content node for its
 * parent path, with elements set only when a node is found.
 */
using System.Xml;
using UnityEngine;

public class UriXmls : LoadUri
{
    public static void loadSetting(LoadScenes target)
    {
        XmlDocument list = FactoryUriList.get(target.name);
        XmlNodeList xmllist = list.SelectNodes(getSelectNodeString(target.transform));
        if (xmllist.Item(0) != null)
        {
            var parent = (XmlElement)xmllist.Item(0);
            target.elements = convertElements(parent);
        }
    }
}
