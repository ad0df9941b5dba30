using UnityEngine;

namespace LB_Utility.Unity
{
    public static class DebugHelper
    {
        public static void Log(string _strMessage)
        {
            Debug.Log(_strMessage);
        }
    }
}
