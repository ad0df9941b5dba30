// Stand-in for the Standalone File Browser package (SFB; the system's file dialogs are not available here): a dialog
// answers at once with the path the start has chosen for it, as the person would pick it, or nothing when none is.
using System.IO;

namespace SFB
{
    public class StandaloneFileBrowser
    {
        /// <summary>
        /// The file or folder the person picks in the dialogs; null cancels them.
        /// </summary>
        public static string s_strPickedPath = null;

        /// <summary>
        /// The picked folder, or the folder of the picked file.
        /// </summary>
        public static string[] OpenFolderPanel(string _strTitle, string _strDirectory, bool _bMultiselect)
        {
            return s_strPickedPath == null ? new string[0] : new[] { File.Exists(s_strPickedPath) ? Path.GetDirectoryName(s_strPickedPath) : s_strPickedPath };
        }

        /// <summary>
        /// The picked file; nothing when a folder is picked.
        /// </summary>
        public static string[] OpenFilePanel(string _strTitle, string _strDirectory, string _strExtension, bool _bMultiselect)
        {
            return File.Exists(s_strPickedPath) ? new[] { s_strPickedPath } : new string[0];
        }
    }
}
