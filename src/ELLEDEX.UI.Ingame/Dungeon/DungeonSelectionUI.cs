/*
 * Builds a dungeon launch screen where a player picks floor data, a layout scene, a lighting
 * scene, combat and exploration challenges, a seed and several debug switches, then hands those
 * choices to the dungeon systems through their static fields. Other code opens it by invoking the
 * static s_oOpenDungeonSelectionUI action. The show hook pushes a UI controller map, copies
 * current static flags into the toggles and starts an async Addressables load of the floor
 * collection. When that load completes, the dropdowns are filled. Each dropdown after the floor
 * dropdown is backed by a parallel list whose slot 0 is null for "None (Random)". Hiding releases
 * the load and clears the lists, and LoadDungeonCoreScene hides the screen before it writes the
 * chosen values and raises the enter-dungeon event.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using ELLEDEX.InputUtils;
using ELLEDEX.SceneManagement;
using ELLEDEX.TaskSystem;
using ELLEDEX.UI.Core;
using UnityEngine.AddressableAssets;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using ELLEDEX.Platforms;

namespace ELLEDEX.UI.Ingame.Dungeon
{
    /// <summary>
    /// Each choice is stored twice, as a dropdown index and as the resolved object. UnloadData
    /// never resets the indices, so reopening the screen restores the earlier floor, layout and
    /// lighting choices, provided they still fit the reloaded data.
    /// </summary>
    public class DungeonSelectionUI : UIScreenBase
    {
        /// <summary>
        /// Loaded again on every show. The resulting handle lives in
        /// m_floorCollectionOperationHandle and is released on hide or destroy.
        /// </summary>
        [SerializeField]
        private AssetReference m_floorDataCollectionReference;

        [SerializeField]
        TMP_Dropdown m_floordataSelectionDropDown;

        [SerializeField]
        TMP_Dropdown m_floorLayoutSelectionDropDown;

        [SerializeField]
        TMP_Dropdown m_floorLightingSelectionDropDown;

        [SerializeField]
        TMP_Dropdown m_floorCombatChallengesSelectionDropDown;

        [SerializeField]
        TMP_Dropdown m_floorExplorationChallengesSelectionDropDown;

        /// <summary>
        /// The blockout, encounter and props toggles mirror static flags on
        /// DungeonGenerationManager. Their handlers write those flags as soon as the toggle
        /// changes, not at launch.
        /// </summary>
        [SerializeField]
        Toggle m_onlyLoadBlockoutEnvironment;

        [SerializeField]
        Toggle m_disableEncounterToggle;

        [SerializeField]
        Toggle m_disablePropsToggle;

        [SerializeField]
        Toggle m_dontSpawnEnemiesToggle;

        /// <summary>
        /// Besides setting the static boss-rush flag, turning this on hides the layout dropdown and
        /// shows the artifact-set toggle.
        /// </summary>
        [SerializeField]
        Toggle m_enableBossRushToggle;

        /// <summary>
        /// Starts hidden (see Awake). Only OnEnableBossRushToggleChanged makes it visible.
        /// </summary>
        [SerializeField]
        Toggle m_getArtifactSetToggle;

        [SerializeField]
        Toggle m_varietyModifierToggle;

        [SerializeField]
        Toggle m_volumeModifierToggle;

        [SerializeField]
        Toggle m_bossModifierToggle;

        [SerializeField]
        TMP_InputField m_seedInput;

        /// <summary>
        /// Holds a usable value only after the load has succeeded. OnFloorCollectionLoaded and
        /// OnFloorDataDropDownChanged read it only after that point.
        /// </summary>
        private DungeonFloorDataCollection DungeonFloorDataCollection => m_floorCollectionOperationHandle.Result;

        [NonSerialized]
        DungeonFloorData m_selectedFloorData;

        /// <summary>
        /// Index into liDungeonFloorData. It lines up with the floor dropdown because the options
        /// are built from that list in the same order.
        /// </summary>
        int m_iSelectedFloorDataIndex = 0;

        [NonSerialized]
        AssetReferenceSceneAsset m_selectedLayoutScene;

        int m_iSelectedLayoutSceneIndex = 0;

        /// <summary>
        /// Kept in lockstep with the layout dropdown options. Slot 0 is null for "None (Random)",
        /// followed by the random layouts and then the forcable layouts, so dropdown value i
        /// resolves to m_liLayouts[i].
        /// </summary>
        List<AssetReferenceSceneAsset> m_liLayouts = new List<AssetReferenceSceneAsset>();

        [NonSerialized]
        AssetReferenceSceneAsset m_selectedLightingScene;

        int m_iSelectedLightingSceneIndex = 0;

        /// <summary>
        /// Same layout as m_liLayouts. Slot 0 is null, then the floor's lighting scenes in order.
        /// </summary>
        List<AssetReferenceSceneAsset> m_liLightingScenes = new List<AssetReferenceSceneAsset>();

        [NonSerialized]
        TaskBase_SO m_selectedCombatChallenge;

        int m_iSelectedCombatChallengeIndex = 0;

        /// <summary>
        /// Slot 0 is null, then each pool entry's Task. The list stays empty when the floor's
        /// combat pool is null or has no entries.
        /// </summary>
        List<TaskBase_SO> m_liCombatChallenges = new List<TaskBase_SO>();

        [NonSerialized]
        TaskBase_SO m_selectedExplorationChallenge;

        int m_iSelectedExplorationChallengeIndex = 0;

        List<TaskBase_SO> m_liExplorationChallenges = new List<TaskBase_SO>();

        /// <summary>
        /// Set from the player id passed to the open action.
        /// </summary>
        private int m_iPlayerID;

        /// <summary>
        /// A default-constructed handle is not valid, so every release is guarded by IsValid.
        /// </summary>
        AsyncOperationHandle<DungeonFloorDataCollection> m_floorCollectionOperationHandle;

        /// <summary>
        /// Read only in Awake, to give the artifact-set toggle its starting state.
        /// </summary>
        private static bool s_bGetArtifacSet;

        /// <summary>
        /// Other code invokes this with a player id to open the screen. It is subscribed in Awake
        /// and unsubscribed in OnDestroy.
        /// </summary>
        public static Action<int> s_oOpenDungeonSelectionUI;
        /// <summary>
        /// Raised every time the artifact-set toggle changes, including when turning boss rush off
        /// forces the toggle off.
        /// </summary>
        public static Action<bool> s_onGetArtifactSetToggleChanged;

        protected override void Awake()
        {
            base.Awake();

            s_oOpenDungeonSelectionUI += ShowCanvas;

            m_seedInput.onSelect.AddListener(OnSelectInputField);
            m_seedInput.onEndEdit.AddListener(OnSeedValueChanged);
            m_floordataSelectionDropDown.onValueChanged.AddListener(OnFloorDataDropDownChanged);
            m_floorLayoutSelectionDropDown.onValueChanged.AddListener(OnLayoutDropDownChanged);
            m_floorLightingSelectionDropDown.onValueChanged.AddListener(OnLightingDropDownChanged);
            m_floorCombatChallengesSelectionDropDown.onValueChanged.AddListener(OnCombatChallengeDropDownChanged);
            m_floorExplorationChallengesSelectionDropDown.onValueChanged.AddListener(OnExplorationChallengeDropDownChanged);
            m_onlyLoadBlockoutEnvironment.onValueChanged.AddListener(OnOnlyLoadBlockOutEnvironmentChanged);
            m_disableEncounterToggle.onValueChanged.AddListener(OnEncounterToggleChanged);
            m_disablePropsToggle.onValueChanged.AddListener(OnPropsToggleChanged);
            m_dontSpawnEnemiesToggle.onValueChanged.AddListener(OnDontSpawnEnemiesToggleChanged);
            m_enableBossRushToggle.onValueChanged.AddListener(OnEnableBossRushToggleChanged);
            m_getArtifactSetToggle.onValueChanged.AddListener(OnGetArtifactSetToggleChanged);
            // Stays hidden until a boss-rush change reaches OnEnableBossRushToggleChanged.
            m_getArtifactSetToggle.gameObject.SetActive(false);
            m_varietyModifierToggle.onValueChanged.AddListener(OnVarietyModifierChanged);
            m_volumeModifierToggle.onValueChanged.AddListener(OnVolumeModifierChanged);
            m_bossModifierToggle.onValueChanged.AddListener(OnChampionModifierChanged);

            // SetIsOnWithoutNotify keeps the handlers from running during setup. Otherwise
            // restoring boss rush here would hide the layout dropdown and rewrite the artifact
            // toggle before any data exists.
            m_enableBossRushToggle.SetIsOnWithoutNotify(DungeonGenerationManager.s_bEnableBossRush);
            m_getArtifactSetToggle.SetIsOnWithoutNotify(s_bGetArtifacSet);
        }

        protected override void OnBeforeShowInternal()
        {
            // Paired with PopControllerMapRuleSetAllPlayers in OnHideInternal. Each show must be
            // matched by a hide, or the UI rule set stays pushed.
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UI, toggleAllPlayers: true);
            InitToggleValues();
            InitModifierToggles();
            // Asynchronous. The dropdowns stay empty until OnFloorCollectionLoaded runs.
            LoadDungeonData();
        }

        private void InitToggleValues()
        {
            m_onlyLoadBlockoutEnvironment.SetIsOnWithoutNotify(DungeonGenerationManager.s_bOnlyLoadBlockoutEnvironment);
            m_disableEncounterToggle.SetIsOnWithoutNotify(DungeonGenerationManager.s_bDontLoadEncounterScene);
            m_disablePropsToggle.SetIsOnWithoutNotify(DungeonGenerationManager.s_bDontLoadRoomProps);
            m_enableBossRushToggle.SetIsOnWithoutNotify(DungeonGenerationManager.s_bEnableBossRush);
            
            // The text is overwritten only while a seed is being forced. Otherwise the field keeps
            // whatever it held before.
            if (RandomSeedManager.s_bForcingSeed)
            {
                m_seedInput.text = RandomSeedManager.Instance.strCurrentVisualSeed;
            }
        }

        private void ShowCanvas(int _iPlayerID)
        {
            // The id is stored before Show so it is already set while the screen opens.
            m_iPlayerID = _iPlayerID;
            Show();
        }

        protected override void OnHideInternal()
        {
            // Releases the floor collection and clears the dropdown data before the UI controller
            // map is popped.
            UnloadData();
            EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.UI);
        }

        public void HideCanvas()
        {
            Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            s_oOpenDungeonSelectionUI -= ShowCanvas;

            m_floordataSelectionDropDown?.onValueChanged.RemoveListener(OnFloorDataDropDownChanged);
            m_floorLayoutSelectionDropDown?.onValueChanged.RemoveListener(OnLayoutDropDownChanged);
            m_floorLightingSelectionDropDown?.onValueChanged.RemoveListener(OnLightingDropDownChanged);
            m_floorCombatChallengesSelectionDropDown?.onValueChanged.RemoveListener(OnCombatChallengeDropDownChanged);
            m_floorExplorationChallengesSelectionDropDown?.onValueChanged.RemoveListener(OnExplorationChallengeDropDownChanged);
            m_onlyLoadBlockoutEnvironment?.onValueChanged.RemoveListener(OnOnlyLoadBlockOutEnvironmentChanged);
            m_disableEncounterToggle?.onValueChanged.RemoveListener(OnEncounterToggleChanged);
            m_disablePropsToggle?.onValueChanged.RemoveListener(OnPropsToggleChanged);
            m_dontSpawnEnemiesToggle?.onValueChanged.RemoveListener(OnDontSpawnEnemiesToggleChanged);
            m_seedInput?.onEndEdit.RemoveListener(OnSeedValueChanged);
            m_seedInput?.onSelect.RemoveListener(OnSelectInputField);
            m_varietyModifierToggle?.onValueChanged.RemoveListener(OnVarietyModifierChanged);
            m_volumeModifierToggle?.onValueChanged.RemoveListener(OnVolumeModifierChanged);
            m_bossModifierToggle?.onValueChanged.RemoveListener(OnChampionModifierChanged);
            m_enableBossRushToggle.onValueChanged.RemoveListener(OnEnableBossRushToggleChanged);
            m_getArtifactSetToggle.onValueChanged.RemoveListener(OnGetArtifactSetToggleChanged);

            // Covers a screen destroyed while still open or mid-load, when the hide path has not
            // released the handle.
            if (m_floorCollectionOperationHandle.IsValid())
            {
                Addressables.Release(m_floorCollectionOperationHandle);
            }
        }

        private void InitModifierToggles()
        {
            // Re-read from the DungeonDifficultyHandler singleton on every show, so the toggles
            // match modifier changes made elsewhere.
            m_varietyModifierToggle.SetIsOnWithoutNotify(DungeonDifficultyHandler.Instance.bVarietyModifierActive);
            m_volumeModifierToggle.SetIsOnWithoutNotify(DungeonDifficultyHandler.Instance.bVolumeModifierActive);
            m_bossModifierToggle.SetIsOnWithoutNotify(DungeonDifficultyHandler.Instance.bChampionModifierActive);
        }

        /// <summary>
        /// Each modifier toggle updates the difficulty handler immediately. LoadDungeonCoreScene
        /// also reads the three isOn values to set s_bDungeonModifierActive.
        /// </summary>
        private void OnVarietyModifierChanged(bool _bValue)
        {
            DungeonDifficultyHandler.Instance.SetModifierEnabled(DungeonModifier.Variety, _bValue);
        }

        private void OnVolumeModifierChanged(bool _bValue)
        {
            DungeonDifficultyHandler.Instance.SetModifierEnabled(DungeonModifier.Volume, _bValue);
        }

        private void OnChampionModifierChanged(bool _bValue)
        {
            DungeonDifficultyHandler.Instance.SetModifierEnabled(DungeonModifier.Champion, _bValue);
        }

        private void OnEnableBossRushToggleChanged(bool _bEnable)
        {
            DungeonGenerationManager.s_bEnableBossRush = _bEnable;
            // With boss rush on, the layout selection is cleared so launch forces no layout. With
            // it off, the selection is restored from the stored index; ElementAtOrDefault returns
            // null if the layout list is still empty.
            m_selectedLayoutScene = _bEnable ? null : m_liLayouts.ElementAtOrDefault(m_iSelectedLayoutSceneIndex);
            m_floorLayoutSelectionDropDown.gameObject.SetActive(!_bEnable);
            if (!_bEnable)
            {
                // Assigning isOn, rather than calling SetIsOnWithoutNotify, fires
                // OnGetArtifactSetToggleChanged. Listeners therefore hear false when boss rush
                // turns the artifact option off, but only if the toggle was on, since Toggle
                // notifies only on a real change.
                m_getArtifactSetToggle.isOn = _bEnable;
            }
            m_getArtifactSetToggle.gameObject.SetActive(_bEnable);
        }


        private void OnGetArtifactSetToggleChanged(bool _bEnabled)
        {
            // Does nothing when no one has subscribed.
            s_onGetArtifactSetToggleChanged?.Invoke(_bEnabled);
        }


        private void OnOnlyLoadBlockOutEnvironmentChanged(bool _bEnabled)
        {
            DungeonGenerationManager.s_bOnlyLoadBlockoutEnvironment = _bEnabled;
        }

        private void OnEncounterToggleChanged(bool _bEnabled)
        {
            DungeonGenerationManager.s_bDontLoadEncounterScene = _bEnabled;
        }

        private void OnPropsToggleChanged(bool _bEnabled)
        {
            DungeonGenerationManager.s_bDontLoadRoomProps = _bEnabled;
        }

        private void OnDontSpawnEnemiesToggleChanged(bool _bEnabled)
        {
            DungeonGenerationManager.s_bDontSpawnEnemies = _bEnabled;
        }

        /// <summary>
        /// The string passed by onSelect is not used. The keyboard is seeded from m_seedInput.text
        /// instead.
        /// </summary>
        private void OnSelectInputField(string _strSeed)
        {
            // only show an on-screen keyboard when the UI player uses a joystick
            if (UIManager.Instance.bUiPlayerJoystickInput())
            {
                // The field's character limit caps the on-screen keyboard's input length.
                // Submitted text is written back to the field, and DeactivateInputField ends the
                // edit.
                OnScreenKeyboard.bShowOnScreenKeyboard((uint)m_seedInput.characterLimit,
                    m_seedInput.text,
                    "Enter Seed",
                    (_strText, _bSubmitted) =>
                    {
                        // A cancelled keyboard leaves the field text as it was.
                        if (_bSubmitted == false)
                            return;

                        m_seedInput.text = _strText;
                        m_seedInput.DeactivateInputField();
                    });
            }
        }

        private void OnSeedValueChanged(string _strNewSeed)
        {
            // A null or empty seed only stops forcing. It does not clear the seed stored in
            // RandomSeedManager.
            if (string.IsNullOrEmpty(_strNewSeed))
            {
                RandomSeedManager.s_bForcingSeed = false;
            }
            else
            {
                RandomSeedManager.s_bForcingSeed = true;
                RandomSeedManager.Instance.SetCurrentSeed(_strNewSeed);
            }

            // stops scrolling issues if using a controller
            if (EventSystem.current.currentSelectedGameObject == m_seedInput.gameObject && !EventSystem.current.alreadySelecting)
            {
                // The alreadySelecting check avoids calling SetSelectedGameObject while the
                // EventSystem is in the middle of a selection change, which Unity rejects.
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Clears the floor, layout and lighting options and the layout and lighting lists. The
        /// challenge dropdowns are left alone because their fill methods clear them on each
        /// rebuild. The indices are kept.
        /// </summary>
        private void UnloadData()
        {
            // A released handle reports itself invalid, so OnDestroy will not release it a second
            // time.
            if (m_floorCollectionOperationHandle.IsValid())
            {
                Addressables.Release(m_floorCollectionOperationHandle);
            }

            m_floordataSelectionDropDown.ClearOptions();
            m_floorLayoutSelectionDropDown.ClearOptions();
            m_floorLightingSelectionDropDown.ClearOptions();

            m_liLayouts.Clear();
            m_liLightingScenes.Clear();
        }

        private void LoadDungeonData()
        {
            // Each show starts a fresh load and overwrites the previous handle, which UnloadData
            // released on the last hide.
            m_floorCollectionOperationHandle = m_floorDataCollectionReference.LoadAssetAsync<DungeonFloorDataCollection>();
            m_floorCollectionOperationHandle.Completed += OnFloorCollectionLoaded;
        }

        private void OnFloorCollectionLoaded(AsyncOperationHandle<DungeonFloorDataCollection> _operationHandle)
        {
            // On failure the error is logged, the handle is released and all dropdowns stay empty.
            if (_operationHandle.Status != AsyncOperationStatus.Succeeded)
            {
                Debug.LogError("Failed to load Dungeon Floor Data Collection!");

                Addressables.Release(_operationHandle);
                return;
            }

            // Options use the asset names in collection order, so a dropdown value is a direct
            // index into liDungeonFloorData.
            m_floordataSelectionDropDown.AddOptions(DungeonFloorDataCollection.liDungeonFloorData.Select(x => x.name).ToList());
            m_floordataSelectionDropDown.SetValueWithoutNotify(m_iSelectedFloorDataIndex);
            // Restores the previously chosen floor and must run before the Add* calls, which all
            // read m_selectedFloorData.
            m_selectedFloorData = DungeonFloorDataCollection.liDungeonFloorData[m_iSelectedFloorDataIndex];

            AddLayoutDropDownValues();

            AddFloorCombatChallengeDropDownValues();
            AddFloorExplorationChallengeDropDownValues();
            // The lighting list is not cleared here. This relies on UnloadData having emptied it
            // on the last hide.
            AddLightingSceneDropDownValues();
        }

        /// <summary>
        /// The dependent indices go back to 0 ("None (Random)") because old indices may not exist
        /// on the new floor. For example, layout index 3 on a floor with five layouts would throw
        /// on a new floor with one layout, whose list has two slots.
        /// </summary>
        private void OnFloorDataDropDownChanged(int _iIndex)
        {
            m_iSelectedFloorDataIndex = _iIndex;
            m_iSelectedLayoutSceneIndex = 0;
            m_iSelectedLightingSceneIndex = 0;
            m_iSelectedCombatChallengeIndex = 0;
            m_iSelectedExplorationChallengeIndex = 0;

            m_selectedFloorData = DungeonFloorDataCollection.liDungeonFloorData[_iIndex];

            Debug.Log($"Selected FloorData Index is {_iIndex}");

            // The layout and lighting options are cleared here, while the challenge fill methods
            // clear their own dropdowns. Lighting also needs its list cleared here because its
            // fill method only appends.
            m_floorLayoutSelectionDropDown.ClearOptions();
            AddLayoutDropDownValues();

            AddFloorCombatChallengeDropDownValues();
            AddFloorExplorationChallengeDropDownValues();

            m_floorLightingSelectionDropDown.ClearOptions();
            m_liLightingScenes.Clear();
            AddLightingSceneDropDownValues();
        }

        private void OnLayoutDropDownChanged(int _iIndex)
        {
            m_iSelectedLayoutSceneIndex = _iIndex;
            // The index maps straight into m_liLayouts. Index 0 gives null, which launch treats as
            // no forced layout.
            m_selectedLayoutScene = m_liLayouts[_iIndex];
        }

        private void OnLightingDropDownChanged(int _iIndex)
        {
            m_iSelectedLightingSceneIndex = _iIndex;
            m_selectedLightingScene = m_liLightingScenes[_iIndex];
        }

        private void OnCombatChallengeDropDownChanged(int _iIndex)
        {
            m_iSelectedCombatChallengeIndex = _iIndex;
            m_selectedCombatChallenge = m_liCombatChallenges[_iIndex];
        }

        private void OnExplorationChallengeDropDownChanged(int _iIndex)
        {
            m_iSelectedExplorationChallengeIndex = _iIndex;
            m_selectedExplorationChallenge = m_liExplorationChallenges[_iIndex];
        }

        /// <summary>
        /// Builds the options and m_liLayouts in the same order. For two random layouts and one
        /// forcable layout, the options are ["None (Random)", r1, r2, f1] and the list is [null,
        /// r1, r2, f1], so value 3 resolves to f1.
        /// </summary>
        private void AddLayoutDropDownValues()
        {
            if (m_liLayouts.Count > 0)
            {
                m_liLayouts.Clear();
            }

            List<string> liDropDownOptions = new List<string>();
            liDropDownOptions.Add("None (Random)");

            liDropDownOptions.AddRange(m_selectedFloorData.arRandomLayoutScenes.Select(x => x.strSceneName).ToList());
            liDropDownOptions.AddRange(m_selectedFloorData.arForcableLayoutScenes.Select(x => x.strSceneName).ToList());

            m_liLayouts.Add(null);
            m_liLayouts.AddRange(m_selectedFloorData.arRandomLayoutScenes);
            m_liLayouts.AddRange(m_selectedFloorData.arForcableLayoutScenes);

            m_floorLayoutSelectionDropDown.AddOptions(liDropDownOptions);

            // The selection is resolved from the stored index, and the dropdown value is set
            // without notify so OnLayoutDropDownChanged does not run during the rebuild.
            m_selectedLayoutScene = m_liLayouts[m_iSelectedLayoutSceneIndex];

            m_floorLayoutSelectionDropDown.SetValueWithoutNotify(m_iSelectedLayoutSceneIndex);
        }

        /// <summary>
        /// Only appends to m_liLightingScenes. Every caller must clear the list first, or the
        /// indices will drift from the options.
        /// </summary>
        private void AddLightingSceneDropDownValues()
        {
            List<string> liDropDownOptions = new List<string>();
            liDropDownOptions.Add("None (Random)");

            liDropDownOptions.AddRange(m_selectedFloorData.arFloorLightingScenes.Select(x => x.strSceneName).ToList());

            m_liLightingScenes.Add(null);
            m_liLightingScenes.AddRange(m_selectedFloorData.arFloorLightingScenes);

            m_floorLightingSelectionDropDown.AddOptions(liDropDownOptions);

            m_selectedLightingScene = m_liLightingScenes[m_iSelectedLightingSceneIndex];

            m_floorLightingSelectionDropDown.SetValueWithoutNotify(m_iSelectedLightingSceneIndex);
        }

        private void AddFloorCombatChallengeDropDownValues()
        {
            if (m_liCombatChallenges.Count > 0)
            {
                m_liCombatChallenges.Clear();
            }

            // Clearing before the emptiness check means a floor with no combat challenges shows an
            // empty dropdown and has no leftover options from the previous floor.
            m_floorCombatChallengesSelectionDropDown.ClearOptions();

            // When there is no pool, the selection becomes null, so launch leaves
            // DungeonChallengeSelector's forced combat challenge untouched.
            if (bHasChallenges(m_selectedFloorData.CombatChallenges.ChallengePool) == false)
            {
                m_selectedCombatChallenge = null;
                return;
            }
         
            List<string> liDropDownOptions = new List<string>();
            liDropDownOptions.Add("None (Random)");

            liDropDownOptions.AddRange(m_selectedFloorData.CombatChallenges.ChallengePool.liFloorChallenges.Select(x => x.Task.name).ToList());

            m_liCombatChallenges.Add(null);
            // The list stores each entry's Task, the same objects whose names were used as
            // options, which keeps value i aligned with list slot i.
            m_liCombatChallenges.AddRange(m_selectedFloorData.CombatChallenges.ChallengePool.liFloorChallenges.Select(x => x.Task).ToArray());

            m_floorCombatChallengesSelectionDropDown.AddOptions(liDropDownOptions);

            // The index is 0 after a floor change, or the retained value when the screen is
            // reopened on the same floor.
            m_selectedCombatChallenge = m_liCombatChallenges[m_iSelectedCombatChallengeIndex];

            m_floorCombatChallengesSelectionDropDown.SetValueWithoutNotify(m_iSelectedCombatChallengeIndex);
        }

        private void AddFloorExplorationChallengeDropDownValues()
        {
            if (m_liExplorationChallenges.Count > 0)
            {
                m_liExplorationChallenges.Clear();
            }

            m_floorExplorationChallengesSelectionDropDown.ClearOptions();

            // Same rule as for combat. With no exploration pool, the selection is null and nothing
            // is forced at launch.
            if (bHasChallenges(m_selectedFloorData.ExplorationChallenges.ChallengePool) == false)
            {
                m_selectedExplorationChallenge = null;
                return;
            }

            List<string> liDropDownOptions = new List<string>();
            liDropDownOptions.Add("None (Random)");

            liDropDownOptions.AddRange(m_selectedFloorData.ExplorationChallenges.ChallengePool.liFloorChallenges.Select(x => x.Task.name).ToList());

            m_liExplorationChallenges.Add(null);
            m_liExplorationChallenges.AddRange(m_selectedFloorData.ExplorationChallenges.ChallengePool.liFloorChallenges.Select(x => x.Task).ToArray());

            m_floorExplorationChallengesSelectionDropDown.AddOptions(liDropDownOptions);

            m_selectedExplorationChallenge = m_liExplorationChallenges[m_iSelectedExplorationChallengeIndex];

            m_floorExplorationChallengesSelectionDropDown.SetValueWithoutNotify(m_iSelectedExplorationChallengeIndex);
        }

        /// <summary>
        /// Returns false for a null pool or an empty challenge list. The list itself is
        /// dereferenced, so it must not be null when the pool exists.
        /// </summary>
        private bool bHasChallenges(DungeonFloorChallengePool _pool)
        {
            return _pool != null && _pool.liFloorChallenges.Count > 0;
        }

        public void LoadDungeonCoreScene()
        {
            // Hiding first releases the collection and clears the lists. The selections were
            // already resolved into fields, and those fields are what the following lines commit.
            HideCanvas();

            // Always assigned, even when the load failed and the selection is still null.
            DungeonGenerationManager.s_forcedDungeonFloorData = m_selectedFloorData;
            
            // A null challenge ("None (Random)" or no pool) leaves any value already in the static
            // field in place rather than clearing it.
            if (m_selectedCombatChallenge != null)
            {
                DungeonChallengeSelector.s_forcedCombatChallenge = m_selectedCombatChallenge;
            }

            if (m_selectedExplorationChallenge != null)
            {
                DungeonChallengeSelector.s_forcedExplorationChallenge = m_selectedExplorationChallenge;
            }

            // A new reference is built from the GUID so the static holds its own
            // AssetReferenceSceneAsset. A null or invalid key forces no layout.
            if (m_selectedLayoutScene != null && m_selectedLayoutScene.RuntimeKeyIsValid())
            {
                DungeonGenerationManager.s_forcedLayoutScene = new AssetReferenceSceneAsset(m_selectedLayoutScene.AssetGUID);
            }

            if (m_selectedLightingScene != null && m_selectedLightingScene.RuntimeKeyIsValid())
            {
                DungeonGenerationManager.s_forcedLightingScene = new AssetReferenceSceneAsset(m_selectedLightingScene.AssetGUID);
            }

            // True when at least one of the three modifier toggles is on.
            EnterDungeonGameEvent.s_bDungeonModifierActive = 
                m_varietyModifierToggle.isOn ||
                m_volumeModifierToggle.isOn ||
                m_bossModifierToggle.isOn;

            // Raised with null for both arguments. Nothing happens if no listener is attached.
            EnterDungeonGameEvent.s_enterDungeonEvent?.Invoke(null, null);
        }
    }
}
