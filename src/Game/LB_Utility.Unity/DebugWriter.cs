using System.Collections.Generic;
using System.IO;

namespace LB_Utility.Unity
{
    /// <summary>
    /// Collects lines of debug output (e.g. what the dungeon generator lays out) and writes them to a text file.
    /// </summary>
    public static class DebugWriter
    {
        private static readonly List<string> s_liDebugLines = new List<string>();

        public static void AddDebugLine(string _strLine)
        {
            s_liDebugLines.Add(_strLine);
        }

        public static void ClearDebugLines()
        {
            s_liDebugLines.Clear();
        }

        /// <summary>
        /// Writes the lines to the file _strFileName in _strFolder (made if missing) and returns the file's path;
        /// _bClearLines starts the next file empty.
        /// </summary>
        public static string WriteToFile(string _strFolder, string _strFileName, bool _bClearLines)
        {
            Directory.CreateDirectory(_strFolder);
            string strPath = Path.GetFullPath(Path.Combine(_strFolder, _strFileName));
            File.WriteAllLines(strPath, s_liDebugLines);
            if (_bClearLines)
            {
                ClearDebugLines();
            }
            return strPath;
        }
    }
}
