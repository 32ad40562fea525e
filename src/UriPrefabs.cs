/*
 * Finds content nodes in the XML document chosen by the root object's name and copies their
 * settings into a LoadPrefabs or a container. Content is matched by id, with _setOnMnual returning
 * the first match or null. loadSettingAsync prefers an already set childnode, then the exact path
 * query, then the wildcard query.
 */
using System;
using System.Linq;
using System.Xml;
using UnityEngine;

public class UriPrefabs : LoadUri
{
    /// <summary>
    /// 設置ノード取得関数
    /// 条件にマッチするコントロールのコンフィグを取得します
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="contentId"></param>
    /// <returns>コンフィグノード</returns>
    public static XmlElement getConfigure(Transform tf, object contentId)
    {
        return _setOnMnual(FactoryUriList.get(LoadUri.getUriParent(tf)), contentId);
    }

    public static UriElements getUriElements(Transform tf, object contentId)
    {
        var _node = _setOnMnual(FactoryUriList.get(LoadUri.getUriParent(tf)), contentId);
        // Gives null rather than an empty list when no content node has that id.
        return _node == null? null : convertElements(_node);
    }

    /// <summary>
    /// IDによる取得
    /// 切り出しメソッド
    /// </summary>
    /// <param name="contentId"></param>
    /// <returns></returns>
    protected static XmlElement _setOnMnual(XmlDocument list, object contentId)
    {
        XmlNodeList xmllist = list.SelectNodes(getSelectNodeString(contentId.ToString()));
        return xmllist == null || xmllist.Count <= 0 ? null : (XmlElement)xmllist.Item(0);
    }

    public static LoadPrefabs setChildnodeFromIndex(LoadPrefabs target, object contentId)
    {
        target.childnode = _setOnMnual(getConfigure(target), contentId);
        return target;
    }

    public static XmlDocument getConfigure(LoadPrefabs target)
    {
        // A custom_configure document on the target takes precedence over the one looked up by
        // root name.
        return target.custom_configure == null ?
            FactoryUriList.get(LoadUri.getUriParent(target.transform)) : target.custom_configure;
    }

    public static XmlDocument getConfigure(GameObject target)
    {
        return FactoryUriList.get(LoadUri.getUriParent(target.transform));
    }

    /// <summary>
    /// LPDの初期化メソッド
    /// もう使ってない搭
    /// </summary>
    /// <param name="list"></param>
    /// <param name="target"></param>
    public static void loadSetting(XmlDocument list, LoadPrefabs target)
    {
    }

    public static UriPrefabsContainer loadSettingAsync(XmlDocument list, UriPrefabsContainer target)
    {
        XmlElement node;
        if (target.childnode != null)
        {
            node = target.childnode;
        }
        else
        {
            XmlNodeList xmllist = list.SelectNodes(target.selectNodeString);
            if (xmllist.Count == 0)
            {
                // The wildcard query, with the root name replaced by locationroot, is tried only
                // when the exact path finds nothing. An empty result makes node null and leaves
                // target unchanged.
                xmllist = list.SelectNodes(target.selectNodeStringWildcard);
            }
            node = (XmlElement)xmllist.Item(0);
        }

        if (node != null)
        {
            //こだ立てのギリ処理.element持たないと自分のノード同じに偽装してしまう
            var elementCheck = MyXmls.XmlElement(node, LoaderSetting.XmlKeys.elements.ToString());
            // Settings are copied only when the node has a non-empty elements child; otherwise
            // target is returned as it came.
            if (elementCheck != null && elementCheck.ChildNodes.Count > 0)
            {
                target.elements = convertElements(node);
                // Each attribute missing on the node is inherited from the parent when isParent is
                // set, and is otherwise null. For example, with no basedir attribute and a parent
                // whose basedirectory is "ui", the value is "ui".
                target.basedirectory = MyXmls.XmlAttributeValue(node, LoaderSetting.XmlKeys.basedir.ToString(), 0) ?? (!target.isParent ? null : target.parent.basedirectory);
                target.decorator = MyXmls.XmlAttributeValue(node, LoaderSetting.XmlKeys.decorat.ToString(), 0) ?? (!target.isParent ? null : target.parent.decorator);
                target.assetbundle = MyXmls.XmlAttributeValue(node, LoaderSetting.XmlKeys.assetbundle.ToString(), 0) ?? (!target.isParent ? null : target.parent.assetbundle);
            }
        }

        return target;
    }
}
