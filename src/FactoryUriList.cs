/*
 * Fetches a named XML configuration document through LoaderAttatch.
 */
using UnityEngine;
using System.Xml;

public class FactoryUriList : Singleton<FactoryUriList>
{
	public static XmlDocument get(string name)
	{
		return LoaderAttatch.getConfigData(name);
	}
	
}
