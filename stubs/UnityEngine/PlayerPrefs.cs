// Stand-in for UnityEngine.PlayerPrefs (Unity is not available here): the player's preferences by key, which Save
// writes to PlayerPrefs.txt in the persistent data folder (Unity keeps them in the registry or a file of its own),
// read back from there.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> s_dictPrefs = new Dictionary<string, string>();
        private static string s_strLoadedFile = null;

        private static string strFile
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        public static string GetString(string _strKey, string _strDefaultValue)
        {
            return Prefs().TryGetValue(_strKey, out string strValue) ? strValue : _strDefaultValue;
        }

        public static void SetString(string _strKey, string _strValue)
        {
            Prefs()[_strKey] = _strValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> liLines = new List<string>();
            foreach (KeyValuePair<string, string> pref in Prefs())
            {
                liLines.Add(pref.Key + "=" + pref.Value);
            }
            File.WriteAllLines(strFile, liLines);
        }

        /// <summary>
        /// The preferences of the persistent data folder, read from its file when the folder is another.
        /// </summary>
        private static Dictionary<string, string> Prefs()
        {
            if (s_strLoadedFile != strFile)
            {
                s_strLoadedFile = strFile;
                s_dictPrefs.Clear();
                foreach (string strLine in File.Exists(strFile) ? File.ReadAllLines(strFile) : new string[0])
                {
                    int iSplit = strLine.IndexOf('=');
                    s_dictPrefs[strLine.Substring(0, iSplit)] = strLine.Substring(iSplit + 1);
                }
            }
            return s_dictPrefs;
        }
    }
}
