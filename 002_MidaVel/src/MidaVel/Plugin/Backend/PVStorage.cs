/*
 * Keeps each value as a separate file in Unity's persistent data folder, named by its key. Every
 * setter writes text or bytes to that file, and every typed getter reads it back through GetString
 * and parses the text. A missing file, an unreadable file or text that will not parse gives the
 * caller's default instead. Checking, deleting and listing keys all work on that same folder.
 */
using System.Text;

namespace MidaVel.Plugin.Backend
{
    public static class PVStorage
    {
        public static void SetFloat(string key, float val)
        {
            // The value is stored as its ToString text, and GetFloat reads it back with
            // float.TryParse.
            SetString(key, val.ToString());
        }
        public static void SetInt(string key, int val)
        {
            SetString(key, val.ToString());
        }
        public static void SetLong(string key, long val)
        {
            SetString(key, val.ToString());
        }
        public static void SetBool(string key, bool val)
        {
            SetString(key, val.ToString());
        }
        public static void SetString(string key, string val)
        {
            // Writing replaces any earlier file for the key, and the key is used unchanged as the
            // file name after the folder path.
            System.IO.File.WriteAllText(UnityEngine.Application.persistentDataPath + "/" + key,val, Encoding.UTF8);
        }
        public static void SetBytes(string key, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(UnityEngine.Application.persistentDataPath + "/" + key, bytes);
        }
        public static float GetFloat(string key, float _default)
        {
            float val;
            // GetString is given null as its default, so a missing file gives null, TryParse
            // fails, and _default comes back. For example, a file holding "7" gives 7, while a
            // file holding "abc" gives _default.
            if (float.TryParse(GetString(key, null), out val))
            {
                return val;
            }
            else
            {
                return _default;
            }
        }
        public static int GetInt(string key, int _default)
        {
            int val;
            if (int.TryParse(GetString(key, null), out val))
            {
                return val;
            }
            else
            {
                return _default;
            }
        }
        public static long GetLong(string key, long _default)
        {
            long val;
            if (long.TryParse(GetString(key, null), out val))
            {
                return val;
            }
            else
            {
                return _default;
            }
        }
        public static bool GetBool(string key, bool _default = false)
        {
            bool val;
            // bool.ToString writes "True" or "False", which TryParse reads back regardless of
            // case.
            if (bool.TryParse(GetString(key, null), out val))
            {
                return val;
            }
            else
            {
                return _default;
            }
        }
        public static string GetString(string key, string _default)
        {
            // Any exception from the read is caught, whether the file is missing, the folder is
            // missing or access is denied, and _default is returned in its place.
            try
            {
                return System.IO.File.ReadAllText(UnityEngine.Application.persistentDataPath + "/" + key, Encoding.UTF8);
            }
            catch
            {
                return _default;
            }

        }
        public static byte[] GetBytes(string key, byte[] _default)
        {
            try
            {
                return System.IO.File.ReadAllBytes(UnityEngine.Application.persistentDataPath + "/" + key);
            }
            catch
            {
                return _default;
            }

        }

        public static string GetFilePath(string key, string _default)
        {
            // The path is returned only while the file exists, so callers get _default rather than
            // a path that does not exist yet.
            string tarpath = UnityEngine.Application.persistentDataPath + "/" + key;
            if(System.IO.File.Exists(tarpath))
            {
                return tarpath;
            }
            return _default;
        }

        public static bool HasKey(string key)
        {
            return System.IO.File.Exists(UnityEngine.Application.persistentDataPath + "/" + key);
        }
        public static void DeleteKey(string key)
        {
            string filename = UnityEngine.Application.persistentDataPath + "/" + key;
            // This check means deleting a key that was never set does nothing.
            if (System.IO.File.Exists(filename))
            {
                System.IO.File.Delete(filename);
            }
        }

        public static void DeleteAll()
        {
            // Every top-level file in the folder is deleted, not only files written through this
            // class, and subfolders are left as they are.
            var arrayFi = System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath);
            foreach (var item in arrayFi)
            {
                System.IO.File.Delete(item);
            }
        }

        public static System.Collections.Generic.List<string> Keys()
        {
            System.Collections.Generic.List<string> results = new System.Collections.Generic.List<string>();
            // Any top-level file in the folder appears as a key, under its bare file name.
            var arrayFi = System.IO.Directory.GetFiles(UnityEngine.Application.persistentDataPath);
            foreach (var item in arrayFi)
            {
                results.Add(System.IO.Path.GetFileName(item));
            }
            return results;
        }
    }
}
