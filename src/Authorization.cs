/// <summary>
/// Callbacks that get a success flag together with the request-token or access-token response.
/// </summary>
public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);
public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);
