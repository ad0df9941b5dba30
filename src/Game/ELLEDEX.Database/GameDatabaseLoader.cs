using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace ELLEDEX.Database
{
    /// <summary>
    /// Loads the game's databases through Addressables by their type and keeps them loaded until they are unloaded.
    /// </summary>
    public static class GameDatabaseLoader
    {
        private static readonly Dictionary<ScriptableObjectDatabaseType, AsyncOperationHandle<ScriptableObjectDatabase>> s_dictLoadHandles = new Dictionary<ScriptableObjectDatabaseType, AsyncOperationHandle<ScriptableObjectDatabase>>();

        /// <summary>
        /// Loads the database of the type (replacing an earlier load of it) and hands it to _onLoaded once it is loaded; a
        /// database that cannot be loaded is logged.
        /// </summary>
        public static void LoadDatabase(ScriptableObjectDatabaseType _eType, Action<ScriptableObjectDatabase> _onLoaded)
        {
            UnloadDatabases(_eType);
            AsyncOperationHandle<ScriptableObjectDatabase> handle = Addressables.LoadAssetAsync<ScriptableObjectDatabase>(_eType.ToString());
            s_dictLoadHandles[_eType] = handle;
            handle.Completed += delegate (AsyncOperationHandle<ScriptableObjectDatabase> _handle)
            {
                if (_handle.Status != AsyncOperationStatus.Succeeded)
                {
                    Debug.LogError("Failed to load the database " + _eType);
                    return;
                }
                _onLoaded(_handle.Result);
            };
        }

        /// <summary>
        /// Releases the loaded databases of the types.
        /// </summary>
        public static void UnloadDatabases(params ScriptableObjectDatabaseType[] _arTypes)
        {
            foreach (ScriptableObjectDatabaseType eType in _arTypes)
            {
                if (s_dictLoadHandles.Remove(eType, out AsyncOperationHandle<ScriptableObjectDatabase> handle))
                {
                    Addressables.Release(handle);
                }
            }
        }
    }
}
