/// <summary>
/// Save encrypt interface.
/// エンコード・デコード用インターフェイス
/// </summary>
public interface ISaveEncrypt
{
	/// <summary>
	/// The same enableCryptEX flag must be used to decode as was used to encode.
	/// </summary>
	byte[] encode(byte[] dec, bool enableCryptEX = false);
	byte[] decode(byte[] enc, bool enableCryptEX = false);
}
