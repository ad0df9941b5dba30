using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.SaveLoad
{
    /// <summary>
    /// The player's progression: values by key, read from the progression file under Application.persistentDataPath
    /// the first time one is asked for, kept in a cache, and written back to the file on SaveProgressionToStorage and
    /// when the application quits (unless that is disabled).
    /// </summary>
    public class SaveLoadManager : MonoBehaviourSingleton<SaveLoadManager>
    {
        public const string c_strProgressionFileName = "Progression.json";
        public const string c_strPlayerCharacterNameKey = "PlayerCharacterName";

        private static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static Dictionary<string, object> s_dictProgressionCache = null;

        private bool m_bAutoSaveOnApplicationQuit = true;

        /// <summary>
        /// A developer setting: the players keep their artifacts in the hub, and they are saved.
        /// </summary>
        public static bool s_bSaveAndKeepArtifactsInHub { get; set; }

        private static string strProgressionFilePath
        {
            get { return Path.Combine(Application.persistentDataPath, c_strProgressionFileName); }
        }

        private static Dictionary<string, object> dictProgression
        {
            get
            {
                if (s_dictProgressionCache == null)
                {
                    s_dictProgressionCache = new Dictionary<string, object>();
                    if (File.Exists(strProgressionFilePath))
                    {
                        foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(strProgressionFilePath)))
                        {
                            s_dictProgressionCache[pair.Key] = pair.Value;
                        }
                    }
                }
                return s_dictProgressionCache;
            }
        }

        private void Awake()
        {
            CreateInstance();
        }

        private void OnApplicationQuit()
        {
            if (m_bAutoSaveOnApplicationQuit)
            {
                SaveProgressionToStorage();
            }
        }

        public T LoadProgressionDataWithKey<T>(string _strKey, T _defaultValue)
        {
            if (!dictProgression.TryGetValue(_strKey, out object value))
            {
                return _defaultValue;
            }
            if (value is JsonElement element)
            {
                value = element.Deserialize<T>(s_jsonOptions);
                dictProgression[_strKey] = value;
                if (value is ICustomSerializationCallbackReceiver receiver)
                {
                    receiver.OnAfterCustomDeserialize();
                }
            }
            return (T)value;
        }

        public void SaveProgressionData<T>(string _strKey, T _value)
        {
            dictProgression[_strKey] = _value;
        }

        public void SaveProgressionToStorage()
        {
            foreach (object value in dictProgression.Values)
            {
                if (value is ICustomSerializationCallbackReceiver receiver)
                {
                    receiver.OnBeforeCustomSerialize();
                }
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(strProgressionFilePath, JsonSerializer.Serialize(dictProgression, s_jsonOptions));
        }

        /// <summary>
        /// Writes the progression, now or (_bAsync) at the next frame, then calls _onFinished.
        /// </summary>
        public void SaveProgressionToStorage(Action _onFinished, bool _bAsync)
        {
            if (_bAsync)
            {
                StartCoroutine(coroSaveProgressionToStorage(_onFinished));
                return;
            }
            SaveProgressionToStorage();
            _onFinished?.Invoke();
        }

        private IEnumerator coroSaveProgressionToStorage(Action _onFinished)
        {
            yield return null;
            SaveProgressionToStorage(_onFinished, false);
        }

        /// <summary>
        /// The name the player gave its character, kept under "PlayerCharacterName" and the player's id; "Player" and
        /// the player's number when none is saved.
        /// </summary>
        public static string strGetPlayerCharacterName(int _iPlayerId)
        {
            return Instance.LoadProgressionDataWithKey(c_strPlayerCharacterNameKey + _iPlayerId, "Player " + (_iPlayerId + 1));
        }

        public void DisableOnApplicationQuitAutoSave()
        {
            m_bAutoSaveOnApplicationQuit = false;
        }

        /// <summary>
        /// Forgets the cached progression, so that the next access reads the file again.
        /// </summary>
        public static void RemoveProgressionFromCache()
        {
            s_dictProgressionCache = null;
        }
    }
}
