/*
 * Holds one player's smartphone layout as SmartphoneApp values: four favourite slots and a list of
 * other unlocked apps that can grow. One slot index covers both parts: indices 0–3 address
 * favourites directly, and higher indices map to list positions through iGetNormalAppSaveIndex.
 * The swap methods pad the list with None first, so an empty slot past the list end can take a
 * dropped app. TryAddUnlockedApp places newly unlocked apps, and OnAfterCustomDeserialize removes
 * duplicates and None entries from the list after loading.
 */
using ELLEDEX.SaveLoad;
using System.Collections.Generic;
using System.Linq;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    [System.Serializable]
    public class SmartphoneSaveData : ICustomSerializationCallbackReceiver
    {
        /// <summary>
        /// Slot indices below this count are favourites; higher ones are shifted down by it to
        /// reach the list.
        /// </summary>
        public const int c_iFavouriteAppCount = 4;
        /// <summary>
        /// Sets only the list's initial capacity and how many leading list entries
        /// TryAddUnlockedApp checks for None gaps; the list can still grow beyond it.
        /// </summary>
        public const int c_iOtherAppCount = 2;

        public List<SmartphoneApp> m_liUnlockedApps = new List<SmartphoneApp>(c_iOtherAppCount);

        public SmartphoneApp[] m_arFavouriteApps = 
            new SmartphoneApp[]{
                SmartphoneApp.SpellOrganizer,
                SmartphoneApp.Map,
                SmartphoneApp.None,
                SmartphoneApp.None
            };

        public SmartphoneSaveData()
        {
        }

        /// <summary>
        /// Builds a new list, then copies the favourites into this instance's own array one element
        /// at a time, so swaps on the copy leave the source unchanged.
        /// </summary>
        public SmartphoneSaveData(SmartphoneSaveData _copy)
        {
            m_liUnlockedApps = new List<SmartphoneApp>(_copy.m_liUnlockedApps);

            for (int i = 0; i < m_arFavouriteApps.Length; i++)
            {
                m_arFavouriteApps[i] = _copy.m_arFavouriteApps[i];
            }
        }

        #region API

        internal SmartphoneApp GetAppBySlotIndex(int _iSlotIndex)
        {
            SmartphoneApp eApp = SmartphoneApp.None;

            // Example: slot 2 returns favourite 2, and slot 5 reads list index 1, returning None
            // if the list holds only one entry.
            if (_iSlotIndex < c_iFavouriteAppCount)
                eApp = m_arFavouriteApps[_iSlotIndex];
            else
            {
                int iRegularAppIndex = iGetNormalAppSaveIndex(_iSlotIndex);
                if (m_liUnlockedApps != null && iRegularAppIndex < m_liUnlockedApps.Count)
                    eApp = m_liUnlockedApps[iRegularAppIndex];
            }
            return eApp;
        }

        internal void SwapFavouriteApps(int _iApp1, int _iApp2)
        {
            SwapApps(m_arFavouriteApps, _iApp1, m_arFavouriteApps, _iApp2);
        }

        internal void SwapNormalApps(int _iApp1, int _iApp2)
        {
            // Pads for both slots first, so either one may be an empty slot beyond the current
            // list end.
            FillNormalAppsUpToSlot(_iApp1);
            FillNormalAppsUpToSlot(_iApp2);
            SwapApps(m_liUnlockedApps, iGetNormalAppSaveIndex(_iApp1), m_liUnlockedApps, iGetNormalAppSaveIndex(_iApp2));
        }

        internal void SwapNormalWithFavouriteApp(int _iNormalApp, int _iFavouriteApp)
        {
            FillNormalAppsUpToSlot(_iNormalApp);
            SwapApps(m_liUnlockedApps, iGetNormalAppSaveIndex(_iNormalApp), m_arFavouriteApps, _iFavouriteApp);
        }

        public int iGetNormalAppSaveIndex(int _iSlotIndex)
        {
            // Example: slot 4 maps to 0 and slot 6 maps to 2; slots 0–3 give negative results.
            return _iSlotIndex - c_iFavouriteAppCount;
        }

        /// <summary>
        /// The empty regular slots up to this one hold None, so that an app can be dropped on them.
        /// </summary>
        private void FillNormalAppsUpToSlot(int _iSlotIndex)
        {
            // Example: with one entry and slot 6 (index 2), two None entries are added, giving a
            // count of 3.
            while (m_liUnlockedApps.Count <= iGetNormalAppSaveIndex(_iSlotIndex))
                m_liUnlockedApps.Add(SmartphoneApp.None);
        }

        /// <summary>
        /// Takes IList so the same swap works between the list and the array, or within either one.
        /// </summary>
        private void SwapApps(IList<SmartphoneApp> _appCollection1, int _iAppIndex1, IList<SmartphoneApp> _appCollection2, int _iAppIndex2)
        {
            SmartphoneApp eOldApp = _appCollection1[_iAppIndex1];
            _appCollection1[_iAppIndex1] = _appCollection2[_iAppIndex2];
            _appCollection2[_iAppIndex2] = eOldApp;
        }

        internal void TryAddUnlockedApp(SmartphoneApp _eApp, bool _bTryAddFavorite)
        {            
            if (m_arFavouriteApps.Contains(_eApp))
                return;

            if (_bTryAddFavorite)
            {
                // Add to favorites if possible.
                for (int i = 0; i < m_arFavouriteApps.Length; i++)
                {
                    if (m_arFavouriteApps[i] == SmartphoneApp.None)
                    {
                        m_arFavouriteApps[i] = _eApp;
                        return;
                    }
                }
            }

            // Try to add to regular apps.
            if (m_liUnlockedApps.Contains(_eApp))
                return;

            // Reuses the first None gap among the leading entries, such as padding left behind by
            // a swap; otherwise the app is appended.
            for (int i = 0; i < c_iOtherAppCount; i++)
            {
                if (m_liUnlockedApps.Count > i && m_liUnlockedApps[i] == SmartphoneApp.None)
                {
                    m_liUnlockedApps[i] = _eApp;
                    return;
                }
            }
            m_liUnlockedApps.Add(_eApp);
        }
        #endregion

        #region ICustomSerializationCallbackReceiver Implementation
        public void OnAfterCustomDeserialize()
        { 
            // UIs may create empty saves. We want to avoid duplicate apps, so we go over all apps and remove them whenever they occur more then once.

            HashSet<SmartphoneApp> hsApps = new HashSet<SmartphoneApp>();
            // Favourites are checked first and in order, so an app found in both parts keeps its
            // favourite place, and any later favourite copy becomes None.
            for(int i = 0; i < m_arFavouriteApps.Length; i++)
            {
                SmartphoneApp eApp = m_arFavouriteApps[i];
                if (eApp != SmartphoneApp.None && !hsApps.Add(eApp))
                    m_arFavouriteApps[i] = SmartphoneApp.None;
            }

            // Runs backward so that RemoveAt does not shift entries still to be visited; among
            // list duplicates the last one survives, so [X, None, X] becomes [X].
            for (int i = m_liUnlockedApps.Count - 1; i >= 0; i--)
            {
                SmartphoneApp eApp = m_liUnlockedApps[i];
                if (eApp == SmartphoneApp.None || !hsApps.Add(eApp))
                    m_liUnlockedApps.RemoveAt(i);
            }
        }

        public void OnBeforeCustomSerialize()
        { }
        #endregion
    }
}
