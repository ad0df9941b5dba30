using UnityEngine;

namespace LB_Utility.Unity
{
    /// <summary>
    /// The area of the game a log message comes from, written in front of it.
    /// </summary>
    public enum LogPrefix
    {
        Collection,
        Dialogue,
        Smartphone,
        SmartphoneNavigation
    }

    public static class DebugHelper
    {
        public static void Log(string _strMessage)
        {
            Debug.Log(_strMessage);
        }

        public static void Log(string _strMessage, LogPrefix _ePrefix)
        {
            Debug.Log("[" + _ePrefix + "] " + _strMessage);
        }
    }
}
