using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Starts the in-game scene and carries out the commands of the file given, or of standard input.
        /// </summary>
        public static void Main(string[] _arArgs)
        {
            using GameHost host = new GameHost(Console.Out);
            using TextReader reader = _arArgs.Length > 0 ? File.OpenText(_arArgs[0]) : Console.In;
            host.Run(reader);
        }
    }
}
