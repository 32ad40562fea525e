/// <summary>
/// Save serializer interface.
/// シリアライザ用インターフェイス
/// </summary>

public interface ISaveSerializer
{
   /// <summary>
   /// Serialize and Deserialize work on bytes, while createSaveData, readSaveData and
   /// deleteSaveData work on text files at a path.
   /// </summary>
   byte[] Serialize<T>(T data) where T : class;
   T      Deserialize<T>(byte[] encryptbytes) where T : class;
   void   createSaveData(string path, string _data);
   string readSaveData(string path);
   void   deleteSaveData(string path);
}
