// Engine stand-in: UnityEngine.SocialPlatforms. Nothing is taken from it; one type makes the namespace exist for its using line.
namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
