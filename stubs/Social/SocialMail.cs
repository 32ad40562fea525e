// Stand-in for the native mail sharing plug-in (SocialMail): the game would open the device's mail
// app with the text. No mail app here: the text is logged.
public static class SocialMail
{
	public static void Send(string message)
	{
		UnityEngine.Debug.Log("SocialMail.Send: " + message);
	}
}
