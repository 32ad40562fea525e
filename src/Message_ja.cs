using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Message table of one location, read from its Message_ file: &lt;data&gt;&lt;content id="key"&gt;text&lt;/content&gt;&lt;/data&gt;.
/// </summary>
public class Message_ja : ILanguage
{
	protected LoadXmls_Messagesetting loader;
	Dictionary<string, string> texts;

	public Message_ja(string name) : this(name, LoaderSetting.pathType.Messages) {}

	protected Message_ja(string name, LoaderSetting.pathType type)
	{
		category = name;
		filename = string.Format(LoaderSetting.apiname[type], string.Empty, name);
		loader = LoaderAttatch.setConfig<LoadXmls_Messagesetting>(filename) as LoadXmls_Messagesetting;
		loader.type = type;
		loader.Load(name);
	}

	public bool isAlive { get { return loader != null; } }

	public override bool isLoaded()
	{
		return loader != null && loader.isLoaded();
	}

	public override string get(string index)
	{
		if (texts == null && isLoaded()) {
			texts = new Dictionary<string, string>();
			if (loader.data != null) {
				foreach (XmlNode n in loader.data.SelectNodes("/data/content")) {
					var id = n.Attributes == null ? null : n.Attributes["id"];
					if (id != null) {
						texts[id.Value] = n.InnerText;
					}
				}
			}
		}
		string text;
		return texts != null && texts.TryGetValue(index, out text) ? text : null;
	}

	public override void Destroy()
	{
		// A loader gone with a reboot has left its name to the next table of that file.
		if (loader != null) {
			LoaderAttatch.RemoveConfig(filename);
		}
		loader = null;
		texts = null;
	}
}
