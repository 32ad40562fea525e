/// <summary>
/// Callback reporting whether posting a tweet succeeded, along with its text.
/// </summary>
public delegate void PostTweetCallback(bool success, string text);
