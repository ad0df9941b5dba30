using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.Artifacts
{
    /// <summary>
    /// Keeps the artifact pickups that lie in the world, until they are cleared.
    /// </summary>
    public static class ArtifactSpawner
    {
        private static readonly List<GameObject> s_liSpawnedArtifacts = new List<GameObject>();

        public static void ClearSpawnedArtifacts()
        {
            foreach (GameObject goArtifact in s_liSpawnedArtifacts)
            {
                Object.Destroy(goArtifact);
            }
            s_liSpawnedArtifacts.Clear();
        }
    }
}
