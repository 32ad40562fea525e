/*
 * Location with a public Url string and no behaviour of its own beyond its LocationDefault base.
 */
using UnityEngine;

public class OpenWebView : LocationDefault<OpenWebView>
{

    public string Url;

}
