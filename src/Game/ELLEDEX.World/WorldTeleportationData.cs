using UnityEngine;

namespace ELLEDEX.World
{
    /// <summary>
    /// Where a teleport puts the players and their companions, and which way they face.
    /// </summary>
    public class WorldTeleportationData
    {
        public Vector3 m_v3TeleportPosP1;
        public Vector3 m_v3TeleportPosP2;
        public Vector3 m_v3TeleportPosP1Companion;
        public Vector3 m_v3TeleportPosP2Companion;
        public Quaternion m_qTeleportRotationP1;
        public Quaternion m_qTeleportRotationP2;
        public Quaternion m_qTeleportRotationP1Companion;
        public Quaternion m_qTeleportRotationP2Companion;
    }
}
