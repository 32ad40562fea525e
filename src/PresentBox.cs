using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The present box screen's presents; a row's receive button hands its present here to be received.
/// </summary>
public class PresentBox : MonoBehaviour
{
	public List<PresentBoxData> presents = new List<PresentBoxData>();
	public Action<PresentBoxData> onReceipt;

	public void ReceiptPresent(PresentBoxData data)
	{
		if (data == null || !presents.Remove(data)) return;
		if (onReceipt != null) onReceipt(data);
	}
}
