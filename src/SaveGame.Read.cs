using System;
using System.IO;

/// <summary>
/// Reading back what Store wrote: the cached record, else the file, unwrapped; null when none can be read.
/// </summary>
public partial class SaveGame
{
	public T Read<T>() where T : class
	{
		object cached;
		if (cache.TryGetValue(typeof(T), out cached)) {
			return cached as T;
		}
		var path = getPath(save_key_name, typeof(T));
		if (!File.Exists(path)) {
			return null;
		}
		try {
			T data;
			lock (serializer) {
				var enc = serializer.Deserialize<EncryptBrinenex>(StringToByte(serializer.readSaveData(path)));
				enc.enc_key = save_key_name;
				data = serializer.Deserialize<T>(enc.decode(enc.data));
			}
			cache[typeof(T)] = data;
			return data;
		} catch (Exception e) {
			Debug.LogWarning("SaveGame.Read failed ...{0}\n{1}", typeof(T), e);
			return null;
		}
	}
}
