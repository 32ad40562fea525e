/*
 * Passes at most the first 100 bytes of an array (all of a 40-byte array) to
 * PackUtility.cryptDataFromKey for encryption or decryption, returning the same array it was
 * given.
 */
using UnityEngine;

public class BRINENEX_Encryption : MonoBehaviour {
	
	public static byte[] Encryption(byte[] src_bytes, string key, bool enableCryptEX = false ){
		PackUtility.cryptDataFromKey( true , src_bytes , 0 , src_bytes.Length < 100 ? src_bytes.Length : 100 , key , enableCryptEX  );
		return src_bytes;
	}
	
	public static byte[] Decryption(byte[] src_bytes, string key, bool enableCryptEX = false ){
		PackUtility.cryptDataFromKey( false , src_bytes , 0 , src_bytes.Length < 100 ? src_bytes.Length : 100 , key , enableCryptEX  );
		return src_bytes;
	}

}
