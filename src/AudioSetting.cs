/// <summary>
/// Per-channel audio preset: loop flag, volume and priority values.
/// </summary>
public class AudioSetting
{
	public enum Channel
	{
		BGM,
		SE,
		JINGLE,
		VOICE
	}

	public bool loop;

	public float volume = 1f;

	public int priority = 64;
}
