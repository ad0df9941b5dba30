using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Starts the in-game scene and carries out the commands of the file given, or of standard input. The player's
        /// files are kept in $ELLEDEX_SAVE_FOLDER, else in elledex-ingame-save in the temporary folder.
        /// </summary>
        public static void Main(string[] _arArgs)
        {
            string strSaveFolder = Environment.GetEnvironmentVariable("ELLEDEX_SAVE_FOLDER") ?? Path.Combine(Path.GetTempPath(), "elledex-ingame-save");
            using GameHost host = new GameHost(Console.Out, strSaveFolder);
            using TextReader reader = _arArgs.Length > 0 ? File.OpenText(_arArgs[0]) : Console.In;
            host.Run(reader);
        }
    }
}
