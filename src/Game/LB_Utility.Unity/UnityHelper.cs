using UnityEngine;

namespace LB_Utility.Unity
{
    /// <summary>
    /// Helpers for the engine: the physics simulation stops while anything blocks it.
    /// </summary>
    public static class UnityHelper
    {
        private static int s_iPhysicsBlockers = 0;

        public static void AddPhysicsBlocker()
        {
            s_iPhysicsBlockers++;
            Physics.autoSimulation = false;
        }

        public static void RemovePhysicsBlocker()
        {
            s_iPhysicsBlockers--;
            Physics.autoSimulation = s_iPhysicsBlockers == 0;
        }
    }
}
