using System;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// Small XML helpers for the setting files: child element by name, attribute values, and items
/// filled into UriElement by attribute name (and its childcontent element).
/// </summary>
public static class MyXmls
{
	public static XmlElement XmlElement(XmlNode node, string name)
	{
		if (node == null) {
			return null;
		}
		foreach (XmlNode c in node.ChildNodes) {
			if (c.NodeType == XmlNodeType.Element && c.Name == name) {
				return (XmlElement)c;
			}
		}
		return null;
	}

	/// <summary>
	/// The attribute on node, or on its nearest ancestor up to depth levels above it; null if none.
	/// </summary>
	public static string XmlAttributeValue(XmlNode node, string name, int depth = 0)
	{
		for (int i = 0; node != null && i <= depth; i++, node = node.ParentNode) {
			var a = node.Attributes == null ? null : node.Attributes[name];
			if (a != null) {
				return a.Value;
			}
		}
		return null;
	}

	public static void fillXmlElements(XmlElement contents, string childname, Action<UriElement> each)
	{
		if (contents == null) {
			return;
		}
		foreach (XmlNode c in contents.ChildNodes) {
			if (c.NodeType != XmlNodeType.Element || c.Name != childname) {
				continue;
			}
			var element = new UriElement();
			foreach (XmlAttribute a in c.Attributes) {
				setMember(element, a.Name, a.Value);
			}
			var child = XmlElement(c, "childcontent");
			if (child != null) {
				element.childcontent = child;
			}
			each(element);
		}
	}

	static void setMember(object target, string name, string value)
	{
		var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase;
		var p = target.GetType().GetProperty(name, flags);
		var f = p == null ? target.GetType().GetField(name, flags) : null;
		var type = p != null ? p.PropertyType : f != null ? f.FieldType : null;
		if (type == null || (p != null && !p.CanWrite)) {
			Debug.LogWarning("MyXmls: no member {0} on {1}", name, target.GetType());
			return;
		}
		object v;
		try {
			v = type.IsEnum ? Enum.Parse(type, value, true)
				: type == typeof(UnityEngine.Vector3) ? (object)MyRefretion.convertVector3(value)
				: Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		} catch (Exception) {
			Debug.LogWarning("MyXmls: {0}=\"{1}\" is not a {2}", name, value, type);
			return;
		}
		if (p != null) {
			p.SetValue(target, v, null);
		} else {
			f.SetValue(target, v);
		}
	}
}
