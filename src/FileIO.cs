/*
 * Static file helpers that reset attributes to Normal before deleting or moving, so read-only
 * files do not block the operation, and that catch exceptions and log them instead of throwing.
 */
using System;
using System.IO;
using System.Linq;

public static class FileIO {
    /// <summary>
    /// Returns true when the path is empty or no file exists, so a missing file counts as already
    /// deleted; returns false only when deletion throws.
    /// </summary>
    public static bool Delete(string filepath) {
        if (string.IsNullOrEmpty(filepath)) return true;
        if(!File.Exists(filepath))return true;
        string errorfile = null;
        bool isSuccess = false;
        try {
            File.SetAttributes(filepath, FileAttributes.Normal);
            File.Delete(filepath);
            isSuccess = true;
        } catch (Exception e) {
            Debug.LogWarning("[Exception] File.Delete \nfrompath:  {0}\nerrorfile: {1}\n\n{2}", filepath, errorfile, e);
        }
        return isSuccess;
    }
    /// <summary>
    /// Same convention as Delete: an empty path or missing source counts as success, and false
    /// comes back only if File.Move throws, for example when the target already exists.
    /// </summary>
    public static bool Move(string path, string pathmove) {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(pathmove)) return true;
        if(!File.Exists(path))return true;
        bool isSuccess = true;
        if (File.Exists(path)) {
            try {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Move(path, pathmove);
            } catch (Exception e) {
                Debug.LogError("[exception] FileIO. Move \n------------\n{0}\n------------\n {1}\n------------\n {2}", path, pathmove, e);
                isSuccess = false;
            }
        }
        return isSuccess;
    }
    /// <summary>
    /// Deletes files one by one, then the whole directory tree; any exception is logged and the
    /// result is still true.
    /// </summary>
    static public bool DeleteAll(string directory) {
        try {
            if (Directory.Exists(directory)) {
                Directory.GetFiles(directory, "*", SearchOption.AllDirectories).ToList().ForEach(f => {
                    Debug.Log("delete ...{0}", f);
                    File.SetAttributes(f, FileAttributes.Normal);
                    File.Delete(f);
                });
                Directory.Delete(directory,true);
            }
        } catch (Exception e) {
            Debug.LogWarning("[Exception] FileIO.DeleteAll error!\n{0}\n{1}",directory,e);
        }
        return true;
    }
    /// <summary>
    /// Resets every file's attributes to Normal before moving the directory; if the move throws,
    /// the source directory is deleted instead.
    /// </summary>
    static public bool MoveAll(string directory, string todirectory) {
        try {
            if (Directory.Exists(directory)) {
                Directory.GetFiles(directory, "*", SearchOption.AllDirectories).ToList().ForEach(f => {
                    Debug.Log("delete ...{0}", f);
                    File.SetAttributes(f, FileAttributes.Normal);
                });
                Directory.Move(directory, todirectory);
            }
        } catch (Exception e) {
            Debug.LogWarning("[Exception] FileIO.MoveAll error! next to delete all ...\n{0}\n{1}\n{2}", directory, todirectory, e);
            // Move で 失敗するとどうにも引っ掛かるので、元々のファイルを画数だけ削除して空っぽにする挙動
            while (DeleteAll(directory) == false) { }
        }
        return true;
    }
    
}
