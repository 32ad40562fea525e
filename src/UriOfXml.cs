/*
 * Holds one shared map from string keys to Xmlset path and node pairs. The map instance is never
 * replaced, but callers can change its contents through uris.
 */
using UnityEngine;

using System.Collections.Generic;

public class Xmlset
{
    public string path;
    public string node;
}

public class UriOfXml
{
    static private readonly Dictionary<string, Xmlset> urisStore = new Dictionary<string, Xmlset>();

    static public Dictionary<string, Xmlset> uris
    {
        get
        {
            return urisStore;
        }
    }
}
