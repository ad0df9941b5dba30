/*
 * A room asset that only stores scene references: a static environment scene, an audio scene, and
 * five lists of encounter designs (generic, goal, event, challenge, shop), each design naming one
 * props scene. Nothing here loads scenes; callers read the references through the getters. The
 * five bHas properties are derived from the list counts alone. The list getters hand out the very
 * list instances the asset holds, so edits made through them change this asset's lists.
 */
using System;
using System.Collections.Generic;
using ELLEDEX.SceneManagement;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    /// <summary>
    /// A room of a dungeon floor: the scenes of its environment and of its sound, and the designs of the encounters it
    /// can hold, each with the scene of its props; it holds an encounter of a kind when it has a design for it.
    /// </summary>
    public class DungeonRoomData : ScriptableObject
    {
        /// <summary>
        /// A design of an encounter in the room.
        /// </summary>
        [Serializable]
        public class EncounterDesignScenes
        {
            /// <summary>
            /// Stays null until a props scene is assigned in the inspector; the getter below
            /// returns it as it is, without checking it.
            /// </summary>
            [SerializeField]
            private AssetReferenceSceneAsset m_environmentProps = null;

            public AssetReferenceSceneAsset EnvironmentProps
            {
                get { return m_environmentProps; }
            }
        }

        [SerializeField]
        private AssetReferenceSceneAsset m_staticEnvironmentScene = null;

        [SerializeField]
        private AssetReferenceSceneAsset m_environmentAudioScene = null;

        /// <summary>
        /// Each encounter list starts empty on a new asset, so the Count checks below have a list
        /// to count.
        /// </summary>
        [SerializeField]
        private List<EncounterDesignScenes> m_liGenericEncounterDesignScenes = new List<EncounterDesignScenes>();

        [SerializeField]
        private List<EncounterDesignScenes> m_liGoalEncounterDesignScenes = new List<EncounterDesignScenes>();

        [SerializeField]
        private List<EncounterDesignScenes> m_liEventEncounterDesignScenes = new List<EncounterDesignScenes>();

        [SerializeField]
        private List<EncounterDesignScenes> m_liChallengeEncounterDesignScenes = new List<EncounterDesignScenes>();

        [SerializeField]
        private List<EncounterDesignScenes> m_liShopEncounterDesignScenes = new List<EncounterDesignScenes>();

        public AssetReferenceSceneAsset StaticEnvironmentScene
        {
            get { return m_staticEnvironmentScene; }
        }

        public AssetReferenceSceneAsset EnvironmentAudioScene
        {
            get { return m_environmentAudioScene; }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy; the other four list getters do the same.
        /// </summary>
        public List<EncounterDesignScenes> liGenericEncounterDesignScenes
        {
            get { return m_liGenericEncounterDesignScenes; }
        }

        public List<EncounterDesignScenes> liGoalEncounterDesignScenes
        {
            get { return m_liGoalEncounterDesignScenes; }
        }

        public List<EncounterDesignScenes> liEventEncounterDesignScenes
        {
            get { return m_liEventEncounterDesignScenes; }
        }

        public List<EncounterDesignScenes> liChallengeEncounterDesignScenes
        {
            get { return m_liChallengeEncounterDesignScenes; }
        }

        public List<EncounterDesignScenes> liShopEncounterDesignScenes
        {
            get { return m_liShopEncounterDesignScenes; }
        }

        /// <summary>
        /// True once the list has one entry or more. An entry counts even if its EnvironmentProps
        /// is still null, so a room with a single unassigned design still reports the kind. The
        /// other four bHas properties follow the same rule for their own lists.
        /// </summary>
        public bool bHasGenericEncounter
        {
            get { return m_liGenericEncounterDesignScenes.Count > 0; }
        }

        public bool bHasGoalEncounter
        {
            get { return m_liGoalEncounterDesignScenes.Count > 0; }
        }

        public bool bHasEventEncounter
        {
            get { return m_liEventEncounterDesignScenes.Count > 0; }
        }

        public bool bHasChallengeEncounter
        {
            get { return m_liChallengeEncounterDesignScenes.Count > 0; }
        }

        public bool bHasShopEncounter
        {
            get { return m_liShopEncounterDesignScenes.Count > 0; }
        }
    }
}
