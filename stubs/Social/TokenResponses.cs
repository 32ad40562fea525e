// Stand-in for the Twitter plug-in's OAuth answers (request and access tokens), kept as plain data.
public class RequestTokenResponse
{
	public string Token { get; set; }
	public string TokenSecret { get; set; }
}

public class AccessTokenResponse
{
	public string Token { get; set; }
	public string TokenSecret { get; set; }
	public string UserId { get; set; }
	public string ScreenName { get; set; }
}
