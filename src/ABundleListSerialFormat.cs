/*
 * Describes one asset bundle list entry that maps to XML attributes: a name and version, CRC
 * values for each platform, and loading flags. Set copies every attribute field from another entry
 * and returns this, so calls can be chained. ABSettingFormat extends the entry with one
 * crc/contents_crc pair, the client version and a timestamp. Its Set takes a handler, copies that
 * handler's CRCs and its entry fields, then stamps the current bundle version and local time.
 * createfrom turns readtype into a LoadAssetBundle.CreateFrom value.
 */
using System;
using System.Xml.Serialization;

public class ABundleListSerialFormat 
{
	[XmlAttribute("value")]
	public string name;
	[XmlAttribute("version")]
	public long version;
	[XmlAttribute("CRC_WebPlayer")]
	public uint CRC_WebPlayer;
	[XmlAttribute("CONTENTS_CRC_WebPlayer")]
	public uint CONTENTS_CRC_WebPlayer;
	[XmlAttribute("CRC_Android")]
	public uint CRC_Android;
	[XmlAttribute("CONTENTS_CRC_Android")]
	public uint CONTENTS_CRC_Android;
	[XmlAttribute("CRC_iPhone")]
	public uint CRC_iPhone;
	[XmlAttribute("CONTENTS_CRC_iPhone")]
	public uint CONTENTS_CRC_iPhone;
	/// <summary>
	/// XmlSerializer keeps field initializers when an attribute is absent, so entries without
	/// contains_version read as 1.
	/// </summary>
	[XmlAttribute("contains_version")]
	public int contains_version = 1;

	[XmlAttribute("dontUnload")]
	public bool dontUnload;
	[XmlAttribute("category")]
	public string category;
	[XmlAttribute("builtin")]
	public bool builtin;
	[XmlAttribute("onetime")]
	public bool onetime;
	[XmlAttribute("readtype")]
	public string readtype;
	[XmlAttribute("revision")]
	public string revision;

	public ABundleListSerialFormat(){}

	public ABundleListSerialFormat Set(ABundleListSerialFormat s)
	{
		// Every attribute field is copied, including the CRC values for all three platforms, so
		// the result matches s field for field.
		this.name = s.name;
		this.version = s.version;
		this.contains_version = s.contains_version;
		this.dontUnload = s.dontUnload;
		this.category = s.category;
		this.builtin = s.builtin;
		this.onetime = s.onetime;
		this.readtype = s.readtype;
		this.revision = s.revision;
		
		this.CRC_WebPlayer = s.CRC_WebPlayer;
		this.CONTENTS_CRC_WebPlayer = s.CONTENTS_CRC_WebPlayer;
		this.CRC_Android = s.CRC_Android;
		this.CONTENTS_CRC_Android = s.CONTENTS_CRC_Android;
		this.CRC_iPhone = s.CRC_iPhone;
		this.CONTENTS_CRC_iPhone = s.CONTENTS_CRC_iPhone;
		return this;
	}
}


public class ABSettingFormat:ABundleListSerialFormat{

	public uint crc;
	public uint contents_crc;

	public string clientVersion;
	public string data;

	public ABSettingFormat(){}

	/// <summary>
	/// When readtype is null or empty, the shared LoadAssetBundle.usingCreateFromType is used, so
	/// the default follows that setting rather than anything in this entry.
	/// </summary>
	public LoadAssetBundle.CreateFrom createfrom{get{
			if(string.IsNullOrEmpty(this.readtype)){
				return LoadAssetBundle.usingCreateFromType;
			}else{
				// Enum.Parse is case-sensitive and throws ArgumentException when readtype names no
				// CreateFrom member.
				return (LoadAssetBundle.CreateFrom)Enum.Parse(typeof(LoadAssetBundle.CreateFrom), this.readtype);
			}
		}}

	public ABSettingFormat Set(ABundleHundler s)
	{
		this.crc = s.crc;
		this.contents_crc = s.contents_crc;
		// The base Set writes none of crc or contents_crc, so the order of these steps does not
		// change the result.
		this.Set ((ABundleListSerialFormat)s);

		this.clientVersion = LoaderSetting.instance.bundleVersion;
		// DateTime.Now.ToString formats local time in the current culture, so the stored text
		// varies by device settings.
		this.data = DateTime.Now.ToString();

		return this;
	}

	public override string ToString ()
	{
		return string.Format ("name:{0} / version:{1} /contains_version:{2} /crc:{3} /contents_crc:{4} /builtin:{5} /category:{6} /onetime:{7} /",name,version,contains_version,crc,contents_crc,builtin, category, onetime );
	}
}
