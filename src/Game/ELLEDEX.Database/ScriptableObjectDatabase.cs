using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.Database
{
    /// <summary>
    /// The game's data assets known by guid; a database is searched while it is loaded (enabled).
    /// </summary>
    public class ScriptableObjectDatabase : ScriptableObject
    {
        /// <summary>
        /// An asset with the guid it is known by.
        /// </summary>
        [Serializable]
        public class Entry
        {
            public string m_strGuid;
            public ScriptableObject m_asset;
        }

        private static readonly List<ScriptableObjectDatabase> s_liLoadedDatabases = new List<ScriptableObjectDatabase>();

        [SerializeField]
        private List<Entry> m_liEntries = new List<Entry>();

        private void OnEnable()
        {
            s_liLoadedDatabases.Add(this);
        }

        private void OnDisable()
        {
            s_liLoadedDatabases.Remove(this);
        }

        /// <summary>
        /// The database's assets by their guid.
        /// </summary>
        public Dictionary<string, ScriptableObject> GetGuidDictionary()
        {
            Dictionary<string, ScriptableObject> dictGuidToAsset = new Dictionary<string, ScriptableObject>();
            foreach (Entry entry in m_liEntries)
            {
                dictGuidToAsset[entry.m_strGuid] = entry.m_asset;
            }
            return dictGuidToAsset;
        }

        public bool bTryGetScriptableObject<T>(string _strGuid, out T _asset) where T : ScriptableObject
        {
            foreach (Entry entry in m_liEntries)
            {
                if (entry.m_strGuid == _strGuid && entry.m_asset is T asset)
                {
                    _asset = asset;
                    return true;
                }
            }
            _asset = null;
            return false;
        }

        /// <summary>
        /// Searches all loaded databases for the asset with the guid.
        /// </summary>
        public static bool bTryFindScriptableObject<T>(string _strGuid, out T _asset) where T : ScriptableObject
        {
            foreach (ScriptableObjectDatabase database in s_liLoadedDatabases)
            {
                if (database.bTryGetScriptableObject(_strGuid, out _asset))
                {
                    return true;
                }
            }
            _asset = null;
            return false;
        }
    }
}
