using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace ELLEDEX.Database
{
    /// <summary>
    /// The game's databases that are loaded when needed; the address of each is its type's name.
    /// </summary>
    public enum ScriptableObjectDatabaseType
    {
        MilestoneDatabase0,
        MilestoneDatabase1,
        MilestoneDatabase2,
        MilestoneDatabase3
    }

    /// <summary>
    /// Loads the game's databases by their type.
    /// </summary>
    public static class GameDatabaseLoader
    {
        /// <summary>
        /// Loads the database of the type and hands it to _onLoaded; a database that cannot be loaded is logged.
        /// </summary>
        public static void LoadDatabase(ScriptableObjectDatabaseType _eType, Action<ScriptableObjectDatabase> _onLoaded)
        {
            Addressables.LoadAssetAsync<ScriptableObjectDatabase>(_eType.ToString()).Completed += delegate (AsyncOperationHandle<ScriptableObjectDatabase> _handle)
            {
                if (_handle.Status != AsyncOperationStatus.Succeeded)
                {
                    Debug.LogError("Failed to load the database " + _eType);
                    return;
                }
                _onLoaded(_handle.Result);
            };
        }
    }
}
