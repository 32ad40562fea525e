// Stand-in for the Twitter client plug-in (TwitterCaller): the game would sign in to Twitter and
// post there. Twitter is not reached: each call is logged and reports that nothing was posted.
using UnityEngine;

public class TwitterCaller : MonoBehaviour
{
	AccessTokenResponse response;

	public void SetResponse(AccessTokenResponse response)
	{
		this.response = response;
	}

	public void Auth()
	{
		UnityEngine.Debug.Log("TwitterCaller.Auth: Twitter is not reached");
	}

	public void Approval(UILabel pin)
	{
		UnityEngine.Debug.Log("TwitterCaller.Approval: Twitter is not reached");
	}

	public void Tweet(UILabel text)
	{
		UnityEngine.Debug.Log("TwitterCaller.Tweet: not posted: " + (text != null ? text.text : ""));
	}
}
