/// <summary>
/// Message table of an event sequence, read from the Txt_ file named after the sequence.
/// </summary>
public class Message_jaAdv : Message_ja
{
	public Message_jaAdv(VSequence sequence) : base(sequence.AutoComponentName(), LoaderSetting.pathType.VSequenceMessage)
	{
	}
}
