/*
 * Static helpers that turn a Transform's place in the hierarchy into slash paths and into XPath
 * queries over "/data/content[@id]" nodes. They also build element lists from a content node.
 * getUriName builds the root-first path, and the select-node builders wrap the parent's path into
 * a query. convertElements reads a content node's elements children, first expanding them from a
 * data binding when one is declared.
 */
using System.Xml;
using UnityEngine;

public class LoadUri
{
    /// <summary>
    /// ルートを起点としたパス文字列を取得します。
    /// </summary>
    /// <param name="tr"></param>
    /// <returns></returns>
    public static string getUriName(Transform tr)
    {
        var wks = string.Empty;
        // The UnityEngine.Object bool check fails for null and destroyed objects, which then give
        // an empty string.
        if (tr)
        {
            getParentName(tr, ref wks);
        }
        return wks;
    }

    /// <summary>
    /// ルートを起点としたパス文字列を取得します。
    /// 再帰技法
    /// </summary>
    /// <param name="tr"></param>
    /// <param name="uri"></param>
    private static void getParentName(Transform tr , ref string uri)
    {
        if (tr.parent != null)
        {
            // Recursing before appending puts ancestors first, so Button under UI under root Scene
            // gives "/Scene/UI/Button".
            getParentName(tr.parent, ref uri);
        }

        uri += "/" + tr.name;
    }

    public static Transform getParent(int num, Transform tr)
    {
        Transform res = tr;
        
        // Climbs one level per step and stops at the root or when num reaches 0. For Button under
        // UI under Scene, num 1 gives UI and num 5 gives Scene.
        if(res.parent != null && num > 0)
        {
            res = res.parent;

            res = getParent(--num, res);
        }
        
        return res;
    }

    /// <summary>
    /// 設置ファイルのルートノードのドキュメント名を取得します。
    /// </summary>
    /// <param name="tr"></param>
    /// <returns></returns>
    public static string getUriParent(Transform tr)
    {
        return tr.root.name;
    }

    /// <summary>
    /// ルートオブジェクトのTransformを取得する
    /// </summary>
    /// <param name="tr"></param>
    /// <returns></returns>
    public static Transform getRootTransform(Transform tr)
    {
        return tr.root;
    }

    public static System.Type getTypeAPEvent(Transform tr)
    {
        // The root object's name fills the VALVORIAAttachEventName format to build a type name; GetType
        // returns null when no such type is found.
        return System.Type.GetType(string.Format(LoaderSetting.VALVORIAAttachEventName, tr.root.name));
    }

    /// <summary>
    /// XML連結
    /// </summary>
    /// <param name="datainstance"></param>
    /// <param name="childname"></param>
    /// <param name="xmllist"></param>
    public static void DataCombineXml(DataAccess datainstance, string childname, ref XmlElement xmllist) {
        // The first child serves as a template. It is removed, then one deep clone per data entry
        // is appended with its name attribute set to the entry's value. Data {1:"a",2:"b"} yields
        // two items named a and b, and empty data leaves no items.
        var doc = xmllist.OwnerDocument;
        var basenode = xmllist.FirstChild;
        xmllist.RemoveChild(basenode);
        foreach (var item in datainstance.getData()) {
            var node = basenode.CloneNode(true) as XmlElement;
            node.SetAttribute(
                "name"
                , item.Value
            );
            xmllist.AppendChild(node);
        }
    }

    /// <summary>
    /// とりあえずのリソースを取得する
    /// contentノード以下構造
    /// </summary>
    /// <param name="nodelist"></param>
    /// <returns></returns>
    protected static UriElements convertElements(System.Xml.XmlElement nodelist)
    {
        var elements = new UriElements();
        var contents = MyXmls.XmlElement(nodelist, LoaderSetting.XmlKeys.elements.ToString());
        var element_child = LoaderSetting.XmlKeys.item.ToString();
        var data_bind_instance = MyXmls.XmlElement(nodelist, LoaderSetting.XmlKeys.databind.ToString());
        if (data_bind_instance != null) {
            // The databind node's first and second attribute values go to createInstance, and the
            // returned DataAccess supplies the names for DataCombineXml. Expansion runs before
            // fillXmlElements, so the generated items are the ones read.
            var instance = MyRefretion.createInstance<DataAccess>(data_bind_instance.Attributes[0].Value, new object[] { data_bind_instance.Attributes[1].Value });
            DataCombineXml(instance, element_child, ref contents);
        }
        MyXmls.fillXmlElements(contents
            ,element_child
            , (p) => {
                elements.Add(p);
            }
        );
        return elements;
    }

    public static string getSelectNodeString(Transform t)
    {
        // Queries by the parent's path, so a Transform at /Scene/UI/Button matches content id
        // "/Scene/UI".
        return "/data/content[@id='" + LoadUri.getUriName(t.parent) + "']";
    }

    public static string getSelectNodeStringWildcard(Transform t)
    {
        // Swaps "/" plus the root name for LoaderSetting.locationroot, so "/Scene/UI" becomes
        // locationroot followed by "/UI" and the id no longer depends on the root name.
        return "/data/content[@id='" + LoadUri.getUriName(t.parent).Replace("/"+LoadUri.getUriParent(t.parent), LoaderSetting.locationroot) + "']";
    }

    public static string getSelectNodeString(string index)
    {
        return "/data/content[@id='" + index + "']";
    }


    /// <summary>
    /// 渡したゲームオブジェクトからLocationに関する最上位クラスのインスタンスを取得する
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static ILocationEntity getLocation(GameObject go)
    {
        return getRootTransform(go.transform).GetComponent<ILocationEntity>();
    }

    public static T getChild<T>(GameObject target, string key = null, bool inactive = true) where T : Component
    {
        T res;
        // Searches the target and its children, including inactive ones by default. An empty key
        // matches any name. Only components whose type is exactly T are returned, so subclasses of
        // T are passed over.
        var list = target.GetComponentsInChildren<T>(inactive);
        for (int i = 0; i < list.Length; ++i)
        {
            res = list[i];
            if (string.IsNullOrEmpty(key) || res.name == key)
            {
                if (res.GetType() == typeof(T))
                {
                    return res;
                }
            }
        }
        return null;
    }
}
