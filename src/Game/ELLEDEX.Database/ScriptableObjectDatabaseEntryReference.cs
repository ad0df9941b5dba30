using System;
using UnityEngine;

namespace ELLEDEX.Database
{
    /// <summary>
    /// A reference to an asset of a ScriptableObjectDatabase by its guid, resolved in the loaded databases.
    /// </summary>
    [Serializable]
    public class ScriptableObjectDatabaseEntryReference<T> where T : ScriptableObject
    {
        [SerializeField]
        private string m_strGuid = "";

        public string strGuid
        {
            get { return m_strGuid; }
        }

        /// <summary>
        /// The referenced asset; null when no loaded database holds it.
        /// </summary>
        public T Value
        {
            get
            {
                ScriptableObjectDatabase.bTryFindScriptableObject(m_strGuid, out T asset);
                return asset;
            }
        }

        /// <summary>
        /// A reference equals the asset it references.
        /// </summary>
        public override bool Equals(object _other)
        {
            return _other is T asset ? Value == asset : base.Equals(_other);
        }

        public override int GetHashCode()
        {
            return m_strGuid.GetHashCode();
        }
    }
}
