/*
 * Message payload carrying the new object, its element and a string parameter.
 */
using System;
using UnityEngine;

[Serializable]
public class VALVORIASendMessageTelegram
{
	public GameObject gameObject;

	public UriElement element;

	public string Parameter;
}
