using UnityEngine;
using System;
using System.Collections.Generic;

public class VALVORIABootFrame : VALVORIADefault
{

	/// <summary>
	/// Name-to-step table, built on first use and shared by all instances; names not in it get no
	/// step at all.
	/// </summary>
	private static Dictionary<string, int> bku = null;

	public VALVORIABootFrame()
	{

	}

	public override void PostAction ()
	{
		base.PostAction ();

		GameObject newParent = parent_transform.gameObject;
		GameObject newChild = this.newpref;

		string newPath = this.newpref.name;

		if (newPath != null) {
			if (bku == null) {
				bku = new Dictionary<string, int> (2);
				bku.Add ("Title", 0);
				bku.Add ("Copyright", 1);
			}
			int num;
			if (bku.TryGetValue (newPath, out num)) {
				switch (num) {
				case 0:
					newParent.AddComponent <VALVORIABootFrameCoroutine_Title> ()
                        .setTarget (this.newpref).setTimer (parent_transform.gameObject)
                        .setNext ();
					break;
				case 1:
					newParent.AddComponent <VALVORIABootFrameCoroutine_Copyright> ()
                        .setTarget (this.newpref).setTimer(parent_transform.gameObject)
                        .Action ();
					break;
				}
			}
		}
	}
}
