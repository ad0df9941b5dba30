using ELLEDEX.Entities;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.LineOfSight
{
    /// <summary>
    /// Tells which entities the players can see: in front of the main camera and inside the screen.
    /// </summary>
    public class LineOfSightManager : MonoBehaviourSingleton<LineOfSightManager>
    {
        private void Awake()
        {
            CreateInstance();
        }

        public bool bIsLineOfSightObjectOnScreen(Entity _entity)
        {
            Vector3 v3Viewport = Camera.main.WorldToViewportPoint(_entity.transform.position);
            return v3Viewport.z > 0f && v3Viewport.x >= 0f && v3Viewport.x <= 1f && v3Viewport.y >= 0f && v3Viewport.y <= 1f;
        }
    }
}
