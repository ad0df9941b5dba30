/*
 * Lists the lost schoolmates of a ScriptableObjectDatabase and lets each one be rescued or
 * un-rescued. The screen opens through the static s_oOpenLostSchoolmateUnlockUI action, which
 * builds the list, shows the screen and pushes a menu-only controller rule set for all players.
 * Selectable widgets are pooled: each rebuild reuses existing widgets, instantiates more when
 * needed and hides the surplus. NextDatabase and PreviousDatabase step a page index with a count
 * of 4, then rebuild from MilestoneDatabase0 plus that index once it loads. Rescue state lives in
 * ProgressionSaveData keyed by schoolmate guid, and the try methods take a list position as their
 * index.
 */
using System;
using System.Collections.Generic;
using LB_Utility.Maths;
using ELLEDEX.Database;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.LostSchoolmates;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SaveLoad;
using ELLEDEX.UI.Core;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.Schoolmates
{
    public class LostSchoolmateUnlockUI : UIScreenBase
    {
        [SerializeField]
        private RectTransform m_lostSchoolmatesParent;

        [SerializeField]
        private LostSchoolmateSelectable p_lostSchoolmateSelectable;

        /// <summary>
        /// Invoking this with a database opens the screen. Each instance subscribes in Awake and
        /// unsubscribes in OnDestroy.
        /// </summary>
        public static Action<ScriptableObjectDatabase> s_oOpenLostSchoolmateUnlockUI;

        /// <summary>
        /// Holds the most recently awakened instance.
        /// </summary>
        public static LostSchoolmateUnlockUI Instance;

        /// <summary>
        /// Schoolmates of the current database, in the order the guid dictionary enumerates them.
        /// Index i pairs with m_liSelectables[i].
        /// </summary>
        private List<LostSchoolmate_SO> m_liLostSchoolmates = new List<LostSchoolmate_SO>();

        /// <summary>
        /// Widget pool. It can be longer than m_liLostSchoolmates, in which case the extra widgets
        /// are hidden.
        /// </summary>
        private List<LostSchoolmateSelectable> m_liSelectables = new List<LostSchoolmateSelectable>();

        private bool m_bInitialized = false;

        private int m_iPlayerID = 0,
            m_iPageIndex;

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();

            Instance = this;

            s_oOpenLostSchoolmateUnlockUI += ShowCanvas;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            s_oOpenLostSchoolmateUnlockUI -= ShowCanvas;
        }

        #endregion

        #region Create Display Methods

        private void ShowCanvas(ScriptableObjectDatabase _milestoneDatabaseSO)
        {
            CreateMilestoneDisplay(_milestoneDatabaseSO);

            Show();

            // While the screen is open, all players are held to menu-only controls.
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(
                ControllerMapRuleSet.OnlyMenu, false, true);
        }

        private void CreateMilestoneDisplay(ScriptableObjectDatabase _milestoneDatabaseSO)
        {
            GetLostSchoolmates(_milestoneDatabaseSO);

            // Looping to the larger count both creates missing widgets and reaches surplus ones to
            // hide. With 5 pooled widgets and 7 schoolmates, 2 are instantiated; with 7 pooled and
            // 5 schoolmates, the last 2 are hidden.
            int iMaxCount = Mathf.Max(m_liSelectables.Count, m_liLostSchoolmates.Count);

            for (int i = 0; i < iMaxCount; i++)
            {
                bool bHasSelectable = m_liSelectables.Count > i;

                LostSchoolmateSelectable selectable = bHasSelectable
                    ? m_liSelectables[i]
                    : Instantiate(p_lostSchoolmateSelectable, m_lostSchoolmatesParent);

                if (!bHasSelectable)
                {
                    m_liSelectables.Add(selectable);
                }

                if (i >= m_liLostSchoolmates.Count)
                {
                    selectable.gameObject.SetActive(false);
                    continue;
                }

                selectable.gameObject.SetActive(true);

                // A schoolmate counts as unlocked when its guid is in the rescued set in the save
                // data.
                bool bIsUnlocked = ProgressionSaveData.s_hashRescuedSchoolmates.Contains(m_liLostSchoolmates[i].strGuid);

                // i is the widget's list position, which is the same index the try methods expect.
                selectable.SetData(m_liLostSchoolmates[i], i, bIsUnlocked);
            }
        }

        private void GetLostSchoolmates(ScriptableObjectDatabase _lostSchoolmateDatabaseSO)
        {
            // The list is cleared first so that a rebuild shows only the new database's entries.
            m_liLostSchoolmates.Clear();

            foreach (KeyValuePair<string, ScriptableObject> pair in _lostSchoolmateDatabaseSO.GetGuidDictionary())
            {
                // Entries that don't resolve to a LostSchoolmate_SO are skipped, so the list can
                // be shorter than the dictionary.
                if (_lostSchoolmateDatabaseSO.bTryGetScriptableObject(pair.Key, out LostSchoolmate_SO lostSchoolmate))
                {
                    m_liLostSchoolmates.Add(lostSchoolmate);
                }
            }
        }

        #endregion

        public void NextDatabase()
        {
            MathHelper.ModifyZeroBasedIndex(ref m_iPageIndex, 1, 4);

            LoadDatabase();
        }

        public void PreviousDatabase()
        {
            MathHelper.ModifyZeroBasedIndex(ref m_iPageIndex, -1, 4);

            LoadDatabase();
        }

        private void LoadDatabase()
        {
            // The database type is offset by the page; for example, page 2 requests
            // MilestoneDatabase0 + 2. The display is rebuilt in the load callback.
            GameDatabaseLoader.LoadDatabase(ScriptableObjectDatabaseType.MilestoneDatabase0 + m_iPageIndex,
                OnDatabaseLoaded);
        }

        private void OnDatabaseLoaded(ScriptableObjectDatabase _databaseSO)
        {
            CreateMilestoneDisplay(_databaseSO);
        }

        public void RescueAllLostSchoolmates()
        {
            // The loop is bounded by the schoolmate count rather than the pool size, so hidden
            // surplus widgets are never clicked.
            for (int i = 0; i < m_liLostSchoolmates.Count; i++)
            {
                m_liSelectables[i].OnRescueLostSchoolmateButtonClicked();
            }
        }

        public void RemoveAllRescuedSchoolmates()
        {
            for (int i = 0; i < m_liLostSchoolmates.Count; i++)
            {
                m_liSelectables[i].OnRemoveRescuedSchoolmateButtonClicked();
            }
        }

        #region Unlock Methods

        /// <returns>False if the schoolmate is already rescued</returns>
        public bool bTryRescueLostSchoolmate(int _iButtonIndex)
        {
            // _iButtonIndex must index into m_liLostSchoolmates. The guid check runs first, so an
            // already rescued schoolmate changes nothing.
            bool bAlreadyUnlocked = ProgressionSaveData.s_hashRescuedSchoolmates.Contains(m_liLostSchoolmates[_iButtonIndex].strGuid);

            if (bAlreadyUnlocked)
            {
                return false;
            }

            ProgressionSaveData.bRescueLostSchoolmate(m_liLostSchoolmates[_iButtonIndex].strGuid);

            // After the rescue is recorded, the matching widget is switched to its unlocked look.
            m_liSelectables[_iButtonIndex].UpdateUnlockedState(true);

            return true;
        }

        /// <summary>
        /// Returns false for a schoolmate whose guid isn't in the rescued set. Otherwise it drops
        /// that guid from the save data and returns true.
        /// </summary>
        public bool bTryRemoveRescuedSchoolmate(int _iButtonIndex)
        {
            bool bIsUnlocked = ProgressionSaveData.s_hashRescuedSchoolmates.Contains(m_liLostSchoolmates[_iButtonIndex].strGuid);

            if (!bIsUnlocked)
            {
                return false;
            }

            ProgressionSaveData.bRemoveRescuedSchoolmate(m_liLostSchoolmates[_iButtonIndex].strGuid);

            return true;
        }

        #endregion
    }
}
