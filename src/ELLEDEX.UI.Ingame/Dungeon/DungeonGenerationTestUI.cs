/*
 * Drives a test loop that generates the selected dungeon floors over and over with a chosen seed,
 * spell set and difficulty modifiers, and checks that the runs write matching debug output. It
 * waits for the core scene initializer and any loading-screen fade, loads the floor collection,
 * and builds spell and floor widgets whose list indices match the ability and floor lists.
 * Starting a test generates each selected floor in order. The generation-finished event, a wait
 * for scene loading and the dungeon-destroy callback then chain on to the next floor or the next
 * run. After each run the debug lines go to a file, files are paired and compared line by line,
 * and a mismatch opens an external diff through cmd.exe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using SFB;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

using TMPro;


using LB_Utility.Singletons;
using LB_Utility.Unity;

using ELLEDEX.UI.Core;
using ELLEDEX.SceneManagement;
using ELLEDEX.EntityAbilities;
using ELLEDEX.DropFramework;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities;
using ELLEDEX.Hub;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.DungeonSystem;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.GameState;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using ELLEDEX.GameConstants;

namespace ELLEDEX.UI.Ingame.Dungeon
{
	/// <summary>
	/// A UI that allows the testing of dungeon generation over multiple iterations.
	/// This tool allows checking if the dungeon generation is still deterministic when different player abilities are assigned for instance.
	/// Furthermore, this tool also produces files for each individual dungeon generation attempt when iterating.
	/// The location of these files can be set and opened through the UI. 
	/// <remarks>
	/// This tool requires the windows command line. The diff process expects the cm tool to be in the Path and thus be reachable by running a new cmd process.
	/// </remarks>
	/// </summary>
	public class DungeonGenerationTestUI : MonoBehaviour
	{
		[SerializeField] private AssetReference m_floorDataCollectionReference = null;

		/// <summary>
		/// Prefabs for the widgets. Floor selection widgets are spawned once per floor in the
		/// collection; a selected-floor entry is spawned each time a floor joins the selection.
		/// </summary>
		[SerializeField] private DungeonGenerationTestFloorSelection p_floorSelectionElement = null;
		[SerializeField] private DungeonGenerationTestSelectedFloor p_selectedFloorElement = null;

		/// <summary>
		/// Supplies the abilities offered as toggles. Toggle i in m_liSpawnedSpellToggles stands
		/// for liAbilities[i], and the toggle handlers rely on that index match.
		/// </summary>
		[SerializeField] private AbilityContainer m_playerSpellContainer = null;
		[SerializeField] private DungeonGenerationTestSpellToggle p_spellTogglePrefab = null;

		[SerializeField] private Image m_imgInProgress = null;
		[SerializeField] private TextMeshProUGUI m_txtProgressDescription = null;
		[SerializeField] private Image m_imgComparisonResult = null;

		[SerializeField] private RectTransform m_spellTransformAnchor = null;
		[SerializeField] private RectTransform m_floorSelectionAnchor = null;
		[SerializeField] private RectTransform m_selectedFloorAnchors = null;

		/// <summary>
		/// Maps each selected floor to its spawned entry, so that removing the floor can destroy
		/// the matching element.
		/// </summary>
		Dictionary<DungeonFloorData, DungeonGenerationTestSelectedFloor> m_dictFloorDataSelection = new Dictionary<DungeonFloorData, DungeonGenerationTestSelectedFloor>();

		[SerializeField] private Toggle m_varietyModifierToggle = null;
		[SerializeField] private Toggle m_volumeModifierToggle = null;
		[SerializeField] private Toggle m_bossModifierToggle = null;

		[SerializeField] private TextMeshProUGUI m_txtManualDiffFileOne = null;
		[SerializeField] private TextMeshProUGUI m_txtManualDiffFileTwo = null;

		/// <summary>
		/// Paths picked by hand for StartManualDiff. They stay null until a file is chosen in the
		/// dialog.
		/// </summary>
		private string m_strManualDiffFileOne = null;
		private string m_strManualDiffFileTwo = null;

		#region Private
		private List<DungeonGenerationTestFloorSelection> m_liFloorSelectionElements = new List<DungeonGenerationTestFloorSelection>();

		/// <summary>
		/// Floors in the order they were selected, which is the order each run generates them in.
		/// </summary>
		private List<DungeonFloorData> m_liSelectedFloorDatas = new List<DungeonFloorData>();

		/// <summary>
		/// Default handle until LoadDungeonData runs; OnDestroy releases it only once it is valid.
		/// </summary>
		private AsyncOperationHandle<DungeonFloorDataCollection> m_floorCollectionOperationHandle = new AsyncOperationHandle<DungeonFloorDataCollection>();

		private List<DungeonGenerationTestSpellToggle> m_liSpawnedSpellToggles = new List<DungeonGenerationTestSpellToggle>();
		/// <summary>
		/// A set, so selecting an ability twice, for example through SelectAllSpells, keeps a
		/// single entry.
		/// </summary>
		private HashSet<IAbilityGetter> m_hashSelectedAbilities = new HashSet<IAbilityGetter>();
		[SerializeField] private ELLEDEX.UI.Core.CustomControls.UIButton m_btnStartTestProcess = null;
		[SerializeField] private GameObject m_goReadMe;

		/// <summary>
		/// Flips after every file write, so results alternate between m_strPathOneFile and
		/// m_strPathTwoFile.
		/// </summary>
		private bool m_bAssignPathOne = true;
		/// <summary>
		/// Result of the last file comparison; a false value ends the test early when
		/// m_bStopAfterError is set. PrepareGenerationTest resets it to true.
		/// </summary>
		private bool m_bComparisonEqual = true;

		[SerializeField] private GameObject m_txtToDoParent = null;
		[SerializeField] private GameObject m_txtSelectSpells = null;
		[SerializeField] private GameObject m_txtSelectFloors = null;
		[SerializeField] private GameObject m_txtEnterGenAmount = null;
		[SerializeField] private GameObject m_txtEnterSeed = null;

		/// <summary>
		/// When set, a marker line is appended to the debug cache before each file write.
		/// </summary>
		[SerializeField] private bool m_bDebugAddError = false;
		[SerializeField] private bool m_bStopAfterError = false;

		/// <summary>
		/// Static timestamp of the current test, used in the output folder name; ResetVariables
		/// empties it.
		/// </summary>
		static string strTestStartTime = string.Empty;

		/// <summary>
		/// Static seed text; an empty value blocks the start of a test and otherwise becomes part
		/// of the output folder name.
		/// </summary>
		static string m_strCurrentSeedVisual = string.Empty;

		private string m_strFileDataPath = string.Empty;
		/// <summary>
		/// PlayerPrefs key under which the chosen output folder is kept between sessions.
		/// </summary>
		private const string c_strGenerationToolDataPath = "GenerationToolDataPath";

		/// <summary>
		/// Unlocked abilities as they stood before the test; FinishGenerationTest hands them back.
		/// </summary>
		private List<IAbilityGetter> liCachedAbilityGetter = new List<IAbilityGetter>();
		#endregion
		void Start()
		{
			// Initialization is deferred until the core scene initializer reports that it is done.
			OrderedInitializer<CoreSceneInitializer>.AddInitializedListener(Initialize);
		}

		private void OnDestroy()
		{
			// The handle is only valid once LoadDungeonData has run, so it is released only in
			// that case.
			if (m_floorCollectionOperationHandle.IsValid())
			{
				Addressables.Release(m_floorCollectionOperationHandle);
			}

			for (int i = 0; i < m_liFloorSelectionElements.Count; ++i)
			{
				m_liFloorSelectionElements[i].OnFloorSelectionChanged -= OnFloorSelectionChanged;
			}

			for (int i = 0; i < m_liSpawnedSpellToggles.Count; ++i)
			{
				m_liSpawnedSpellToggles[i].OnToggleStateChanged -= OnSpellToggleStateChanged;
			}

			m_varietyModifierToggle.onValueChanged.RemoveListener(OnVarietyModifierChanged);
			m_volumeModifierToggle.onValueChanged.RemoveListener(OnVolumeModifierChanged);
			m_bossModifierToggle.onValueChanged.RemoveListener(OnChampionModifierChanged);

			// Both static events are removed as well, in case the object is destroyed during a
			// fade or mid-test.
			LoadingScreen.OnFadeFinished -= OnLoadingScreenFadeFinished;
			DungeonGenerationManager.s_dungeonGenerationFinished -= OnDungeonGenerationFinished;
		}

		private void Initialize()
		{
			// While the loading screen is showing, setup waits for its fade to end; otherwise it
			// runs at once.
			bool bIsFading = LoadingScreen.bLoadingScreenVisible;
			if(bIsFading)
			{
				LoadingScreen.OnFadeFinished += OnLoadingScreenFadeFinished;
			}
			else
			{
				DoInitialize();
			}
		}

		private void OnLoadingScreenFadeFinished(LoadingScreen.LoadingScreenState _eLoadingScreenState)
		{
			// Unsubscribes first, so a later fade does not run initialization a second time.
			LoadingScreen.OnFadeFinished -= OnLoadingScreenFadeFinished;
			DoInitialize();
		}

		private void DoInitialize()
		{	
			// The toggles are synced before the listeners are added. The handlers flip modifier
			// state instead of applying the toggle value, so a mismatch here would leave them
			// inverted.
			InitModifierToggles();

			m_varietyModifierToggle.onValueChanged.AddListener(OnVarietyModifierChanged);
			m_volumeModifierToggle.onValueChanged.AddListener(OnVolumeModifierChanged);
			m_bossModifierToggle.onValueChanged.AddListener(OnChampionModifierChanged);

			// Falls back to a GenerationTest folder under the persistent data path when no folder
			// has been saved.
			m_strFileDataPath = PlayerPrefs.GetString(c_strGenerationToolDataPath, Application.persistentDataPath + "/GenerationTest/");

			RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ELLEDEX.InputUtils.ControllerMapRuleSet.MenuAccess);
			UIManager.Instance.AddPlayerMouseDependency(this, true);

			LoadDungeonData();
		}

		private void LoadDungeonData()
		{
			m_floorCollectionOperationHandle = m_floorDataCollectionReference.LoadAssetAsync<DungeonFloorDataCollection>();
			// Blocks until the collection is loaded, so Result can be read right away by
			// CreateFloorSelectionElements and the floor handlers.
			m_floorCollectionOperationHandle.WaitForCompletion();

			CreateSpellSelectionToggles();
			CreateFloorSelectionElements();
			// Called for its side effect of showing the to-do hints; the returned value is not
			// used here.
			bCanStartTestProcess();
		}

		private void CreateSpellSelectionToggles()
		{
			for(int i = 0; i < m_playerSpellContainer.liAbilities.Count; ++i)
			{
                // One toggle per ability, in the same order, which keeps the index match used by
                // OnSpellToggleStateChanged.
                DungeonGenerationTestSpellToggle spellToggle = Instantiate(p_spellTogglePrefab, m_spellTransformAnchor);

				string name = m_playerSpellContainer.liAbilities[i].strGetName();
                // These two spells start selected. The toggle is set before the handler is
                // subscribed, so the hash set is filled directly instead of through the event.
                if (name == "Magic Missile" || name == "Telekinesis")
                {
					spellToggle.Toggle.isOn = true;
                    m_hashSelectedAbilities.Add(m_playerSpellContainer.liAbilities[i]);
                }
                spellToggle.Initialize(name);

                spellToggle.OnToggleStateChanged += OnSpellToggleStateChanged;
				m_liSpawnedSpellToggles.Add(spellToggle);
			}
		}

		public void SelectAllSpells()
        {
			for (int i = 0; i < m_liSpawnedSpellToggles.Count; ++i)
            {
				m_liSpawnedSpellToggles[i].Toggle.isOn = true;
				// Relies on toggle i matching ability i; the set ignores abilities that are
				// already present.
				m_hashSelectedAbilities.Add(m_playerSpellContainer.liAbilities[i]);
			}

			OnSettingsChanged();
		}

		private void OnSpellToggleStateChanged(DungeonGenerationTestSpellToggle _spellToggle, bool _bValue)
		{
			// The toggle's position in the spawned list is also its ability's index in
			// liAbilities.
			int idx = m_liSpawnedSpellToggles.IndexOf(_spellToggle);
			if(_bValue)
			{
				m_hashSelectedAbilities.Add(m_playerSpellContainer.liAbilities[idx]);
			}
			else
			{
				m_hashSelectedAbilities.Remove(m_playerSpellContainer.liAbilities[idx]);
			}

			OnSettingsChanged();
		}

		private void InitModifierToggles()
		{
			// SetIsOnWithoutNotify shows the current modifier state without firing onValueChanged.
			m_varietyModifierToggle.SetIsOnWithoutNotify(DungeonDifficultyHandler.Instance.bVarietyModifierActive);
			m_volumeModifierToggle.SetIsOnWithoutNotify(DungeonDifficultyHandler.Instance.bVolumeModifierActive);
			m_bossModifierToggle.SetIsOnWithoutNotify(DungeonDifficultyHandler.Instance.bChampionModifierActive);

			UpdateDungeonModifierActive();
		}

		private void OnVarietyModifierChanged(bool _bValue)
		{
			// The new toggle value is ignored; the modifier is flipped, which matches the toggle
			// only while both started in sync.
			DungeonDifficultyHandler.Instance.bToggleModifier(DungeonModifier.Variety);
			UpdateDungeonModifierActive();
		}

		private void OnVolumeModifierChanged(bool _bValue)
		{
			DungeonDifficultyHandler.Instance.bToggleModifier(DungeonModifier.Volume);
			UpdateDungeonModifierActive();
		}

		private void OnChampionModifierChanged(bool _bValue)
		{
			DungeonDifficultyHandler.Instance.bToggleModifier(DungeonModifier.Champion);
			UpdateDungeonModifierActive();
		}

		private void CreateFloorSelectionElements()
		{
			for(int i = 0; i < m_floorCollectionOperationHandle.Result.liDungeonFloorData.Count; ++i)
			{
				DungeonGenerationTestFloorSelection floorElement = Instantiate(p_floorSelectionElement, m_floorSelectionAnchor);

				string strFloorName = m_floorCollectionOperationHandle.Result.liDungeonFloorData[i].name;
				// Strips the asset name prefix for display, so "DungeonFloorData_X" is shown as
				// "X".
				strFloorName = strFloorName.Replace("DungeonFloorData_", string.Empty);

				floorElement.Initialize(strFloorName);

				floorElement.OnFloorSelectionChanged += OnFloorSelectionChanged;
				m_liFloorSelectionElements.Add(floorElement);
			}
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		/// <param name="_floorSelectionElement"></param>
		/// <param name="_bAdd"></param>
		private void OnFloorSelectionChanged(DungeonGenerationTestFloorSelection _floorSelectionElement, bool _bAdd)
		{
			// Widget index equals floor index, because the widgets were created in the
			// collection's order.
			int idx = m_liFloorSelectionElements.IndexOf(_floorSelectionElement);
			DungeonFloorData floorData = m_floorCollectionOperationHandle.Result.liDungeonFloorData[idx];
			if(_bAdd)
			{
				AddSelectedFloor(floorData);
			}
			else
			{
				RemoveSelectedFloor(floorData);
			}
		}

		private void AddSelectedFloor(DungeonFloorData _floorData)
		{
			// A floor that is already selected is ignored, so it is neither generated twice per
			// run nor given a second entry.
			if (m_liSelectedFloorDatas.Contains(_floorData))
				return;

			m_liSelectedFloorDatas.Add(_floorData);

			DungeonGenerationTestSelectedFloor selectedFloorElement = Instantiate(p_selectedFloorElement, m_selectedFloorAnchors);
			selectedFloorElement.Initialize(_floorData.strFloorName);

			m_dictFloorDataSelection.Add(_floorData, selectedFloorElement);

			OnSettingsChanged();
		}

		private void RemoveSelectedFloor(DungeonFloorData _floorData)
		{
			// Only acts when the floor was really in the selection, so removing an unselected
			// floor changes nothing.
			if (m_liSelectedFloorDatas.Remove(_floorData))
			{
				Destroy(m_dictFloorDataSelection[_floorData].gameObject);
				m_dictFloorDataSelection.Remove(_floorData);
				OnSettingsChanged();
			}
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void SelectAllFloors()
        {
			// Floors already selected are skipped by AddSelectedFloor. The floor selection widgets
			// themselves are not updated here.
			for(int i = 0; i < m_floorCollectionOperationHandle.Result.liDungeonFloorData.Count; i++)
            {
				AddSelectedFloor(m_floorCollectionOperationHandle.Result.liDungeonFloorData[i]);
            }
        }

		/// <summary>
		/// Used by UI
		/// </summary>
		public void ClearFloorSelection()
        {
			// Walks backwards because RemoveSelectedFloor removes entries from the list being
			// iterated.
			for(int i = m_liSelectedFloorDatas.Count -1; i >= 0; i--)
			{
				RemoveSelectedFloor(m_liSelectedFloorDatas[i]);
			}
        }

		/// <summary>
		/// Number of full runs over all selected floors; it must be above zero before a test can
		/// start.
		/// </summary>
		int m_iTargetGenerationAmount;

		/// <summary>
		/// Used by UI
		/// </summary>
		public void SetGenerationTargetAmount(string _strAmount)
		{
			if(string.IsNullOrEmpty(_strAmount))
			{
				m_iTargetGenerationAmount = 0;
			}
			else
			{ 
				// A failed parse leaves 0 through the out parameter, and negative numbers parse
				// but still block the start.
				int.TryParse(_strAmount, out m_iTargetGenerationAmount);
			}

			OnSettingsChanged();
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void SetGenerationSeed(string _strSeed)
		{
			m_strCurrentSeedVisual = _strSeed;
			// The seed is handed to the seed manager at once, so each generation in the test uses
			// this seed text.
			RandomSeedManager.Instance.SetCurrentSeed(m_strCurrentSeedVisual);

			OnSettingsChanged();
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void SetFileLocation()
		{
			string[] strResult = StandaloneFileBrowser.OpenFolderPanel("Select location to save generation data.", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), false);

			// A cancelled dialog keeps the previous path, which is still written back to
			// PlayerPrefs.
			if (strResult != null && strResult.Length > 0)
			{
				m_strFileDataPath = strResult[0];
			}

			PlayerPrefs.SetString(c_strGenerationToolDataPath, m_strFileDataPath);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void ToggleReadMe(bool _bShow)
        {
			m_goReadMe.SetActive(_bShow);
        }

		/// <summary>
		/// Used by UI
		/// </summary>
		public void QuitApplication()
		{
			Application.Quit();
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void StartTestProcess()
		{
			if(bCanStartTestProcess() == false)
			{
				Debug.LogWarning("You have not selected the appropriate amount of either floors or spells.");
				return;
			}

			// Sets the timestamp and the test abilities before anything is generated.
			PrepareGenerationTest();

			UnityHelper.AddPhysicsBlocker();
			RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ELLEDEX.InputUtils.ControllerMapRuleSet.Gameplay);

			// Subscribed before the first generation starts, so the finish of the first floor is
			// caught.
			DungeonGenerationManager.s_dungeonGenerationFinished += OnDungeonGenerationFinished;
			m_imgInProgress.gameObject.SetActive(true);

			HubManager.Instance?.RemoveFromPersistentScenes();

			StartGeneration();
		}

		public void PrepareGenerationTest()
        {
			m_bComparisonEqual = true;
			// The colons are replaced with dashes so the timestamp can be part of a folder name.
			strTestStartTime = System.DateTime.Now.ToString("yyyy:MM:dd:H:m:ss").Replace(':', '-');
			DebugWriter.ClearDebugLines();

			// Applies only the chosen abilities; the returned list is kept so FinishGenerationTest
			// can restore it.
			liCachedAbilityGetter = PlayerEntityController.DebugSetUnlockedAbilities(m_hashSelectedAbilities.ToList());
		}

        private static void UpdateDungeonModifierActive()
		{
			EnterDungeonGameEvent.s_bDungeonModifierActive = DungeonDifficultyHandler.Instance.bAnyModifierActive;
		}

		int m_iCurrentFloorIndex = 0;
		int m_iGenerationIteration = 0;

		private void UpdateInProgressText()
		{
			// Indices are zero-based and shown one-based. For example, iteration 0 and floor index
			// 1 with three floors read "1 of N" and "2 of 3".
			m_txtProgressDescription.text = $"Dungeon Run Iteration: {m_iGenerationIteration+1} of {m_iTargetGenerationAmount}\n " +
											$"Dungeon Floor Number: {m_iCurrentFloorIndex+1} of {m_liSelectedFloorDatas.Count}";
		}

		private void OnSettingsChanged()
		{
			m_btnStartTestProcess.interactable = bCanStartTestProcess();
		}

		private bool bCanStartTestProcess()
		{
			// Each hint is shown only while its own condition fails, and the parent is hidden only
			// when all four hold.
			bool bValidSpells = m_hashSelectedAbilities.Count > 0;
			m_txtSelectSpells.SetActive(!bValidSpells);

			bool bValidFloors = m_liSelectedFloorDatas.Count > 0;
			m_txtSelectFloors.SetActive(!bValidFloors);

			bool bValidGenAmount = m_iTargetGenerationAmount > 0;
			m_txtEnterGenAmount.SetActive(!bValidGenAmount);

			bool bValidSeed = string.IsNullOrEmpty(m_strCurrentSeedVisual) == false;
			m_txtEnterSeed.SetActive(!bValidSeed);

			bool bAllValid = bValidSpells && bValidFloors && bValidGenAmount && bValidSeed;
			m_txtToDoParent.SetActive(!bAllValid);

			return bAllValid;
		}

		private void StartGeneration()
		{
			UpdateInProgressText();
			DungeonGenerationManager.s_bGeneratingDungeon = true;

			DungeonGenerationManager.s_bGenerationTestActive = true;

			// Generates the floor at the current index; the finish callbacks advance the index or
			// wrap it back to zero.
			DungeonGenerationManager.Instance.SetFloorData(m_liSelectedFloorDatas[m_iCurrentFloorIndex]);
			DungeonGenerationManager.Instance.GenerationTestEnterDungeon();
		}

		private void OnDungeonGenerationFinished()
		{
			// Advanced before teardown, so OnDungeonDestroyed can compare it with the number of
			// selected floors.
			++m_iCurrentFloorIndex;

			StartCoroutine(coroWaitForStaticEnvironmentSceneToBeLoaded());
		}

		private IEnumerator coroWaitForStaticEnvironmentSceneToBeLoaded()
		{
			// Waits until no scene is loading or unloading before the drops are reset and the
			// dungeon is destroyed.
			while (UnitySceneManager.bIsLoadingOrUnloading)
			{
				yield return null;
			}

            DropManager.Instance.ResetPredeterminedDrops();

			DungeonGenerationManager.Instance.SetSuccessiveRun(true);
			DungeonGenerationManager.Instance.DestroyDungeon(OnDungeonDestroyed);
		}

		private void OnDungeonDestroyed()
		{
			EntityManager.Instance.DespawnAllActiveNonPlayerEntities(new EntityDestroyData(EntityDestroyData.DestroyReason.FloorTransition));
			// After the last selected floor the run is complete and its output is written;
			// otherwise the next floor is generated.
			if (m_iCurrentFloorIndex >= m_liSelectedFloorDatas.Count)
			{
				IncrementDungeonGenerationIteration();
			}
			else
			{
				StartGeneration();
			}
		}

		private void IncrementDungeonGenerationIteration()
		{
			// Ends the successive-run state and clears blocked bosses between full runs.
			DungeonGenerationManager.Instance.SetSuccessiveRun(false);
			DungeonGenerationManager.ClearBlockedBosses();
            GameStateManager.SetGameState(GameStateManager.GameState.animation);
            // Written before the counter is raised, so run 0 writes DungeonGenerationData_0.txt.
            WriteDebugCacheToFile();

            ++m_iGenerationIteration;

            // When the test finishes here, the game state stays at animation and no further run
            // starts.
            if (bTryFinishGenerationTest())
            {
                return;
            }

            GameStateManager.SetGameState(GameStateManager.GameState.gameplay);

            m_iCurrentFloorIndex = 0;
            StartGeneration();
		}

		private bool bTryFinishGenerationTest()
		{
			if(m_iGenerationIteration >= m_iTargetGenerationAmount || (m_bStopAfterError && m_bComparisonEqual == false))
			{
				FinishGenerationTest();
				return true;
			}

			return false;
		}

		private void FinishGenerationTest()
		{
			DungeonGenerationManager.s_dungeonGenerationFinished -= OnDungeonGenerationFinished;

			// Hands back the abilities saved in PrepareGenerationTest.
			PlayerEntityController.DebugSetUnlockedAbilities(liCachedAbilityGetter);

			DungeonGenerationManager.Instance.SetSuccessiveRun(false);
			
            DungeonGenerationManager.s_bGenerationTestActive = false;
			// Destroyed without a callback, so OnDungeonDestroyed does not start another floor.
			DungeonGenerationManager.Instance.DestroyDungeon(null);

            UnityHelper.RemovePhysicsBlocker();

            ResetPlayerPosition();

            ResetVariables();

            // Undoes the Gameplay rule set pushed in StartTestProcess and returns to menu input.
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.Gameplay);
			RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ELLEDEX.InputUtils.ControllerMapRuleSet.MenuAccess);

            m_imgInProgress.gameObject.SetActive(false);
		}

		private void ResetVariables()
        {
			m_strPathOneFile = string.Empty;
			m_strPathTwoFile = string.Empty;
			m_bAssignPathOne = true;
			m_imgComparisonResult.color = Color.black;
			strTestStartTime = string.Empty;

			m_iCurrentFloorIndex = 0;
			m_iGenerationIteration = 0;
        }

		private void ResetPlayerPosition()
        {
            // Player 0 is assumed to exist; player 1 is moved only when present.
            PlayerEntityController playerController = EntityPossessionManager.Instance.GetPlayerController(0);
            playerController.CurrentPossessedEntity.transform.position = Vector3.zero;

            playerController = EntityPossessionManager.Instance.GetPlayerController(1);
			if(playerController != null)
            {
				playerController.CurrentPossessedEntity.transform.position = Vector3.zero;
			}
		}

		/// <summary>
		/// Output files of the current pair; TryCompareDebugCaches sets both back to null after
		/// comparing.
		/// </summary>
		string m_strPathOneFile = null;
		string m_strPathTwoFile = null;

		private void WriteDebugCacheToFile()
		{
            if(m_bDebugAddError)
			{
				DebugWriter.AddDebugLine("Adding an error by choice!");
			}

            if (m_bAssignPathOne)
			{
				// The path is the output folder, a separator, then the "Build-seed-timestamp/"
				// folder, with one file per run inside it.
				m_strPathOneFile = DebugWriter.WriteToFile(strGetFileLocation() + '/' + strGetEnviromentPathExtension(), $"DungeonGenerationData_{m_iGenerationIteration}.txt", true);
			}
			else
			{
				m_strPathTwoFile = DebugWriter.WriteToFile(strGetFileLocation() + '/' + strGetEnviromentPathExtension(), $"DungeonGenerationData_{m_iGenerationIteration}.txt", true);
			}

			m_bAssignPathOne = !m_bAssignPathOne;

			// Files are compared in pairs: runs 0 and 1, then 2 and 3. With a target of 3, the
			// file of run 2 has no partner and is not compared.
			TryCompareDebugCaches();
		}

        /// <summary>
        /// Used by UI
        /// </summary>
        public void TryCompareDebugCaches()
		{
			// Nothing happens until both files of a pair exist.
			if (string.IsNullOrEmpty(m_strPathOneFile) || string.IsNullOrEmpty(m_strPathTwoFile))
				return;

            // Compares the two files line by line; a file with extra lines counts as unequal.
            m_bComparisonEqual = File.ReadLines(m_strPathOneFile).SequenceEqual(File.ReadLines(m_strPathTwoFile));
			m_imgComparisonResult.color = m_bComparisonEqual ? Color.green : Color.red;
            Debug.Log($"Compared file of {m_strPathOneFile} and {m_strPathTwoFile}. Result: Equal = {m_bComparisonEqual}");

			if (m_bComparisonEqual == false)
			{
				StartDiffProcess(m_strPathOneFile, m_strPathTwoFile);
			}

            // Both paths are cleared, so the next pair starts again from the path-one side.
            m_strPathOneFile = null;
			m_strPathTwoFile = null;
		}

        private void StartDiffProcess(string _strPathOne, string _strPathTwo)
        {
			using System.Diagnostics.Process pProcess = new System.Diagnostics.Process();
			System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
			processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			// Runs "cmd.exe /C cm diff" with both paths quoted, so paths containing spaces stay
			// single arguments.
			processStartInfo.UseShellExecute = true;

			processStartInfo.FileName = "cmd.exe";

			string strPath = "\"" + _strPathOne + "\" \"" + _strPathTwo + "\"";

			string strArguments = "/C cm diff " + strPath;

			processStartInfo.Arguments = strArguments;
			pProcess.StartInfo = processStartInfo;
			// Returns right after starting, without waiting for the diff to end.
			pProcess.Start();
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void OpenFileLocation()
		{
			string Src = strGetFileLocation();
			
			if(Directory.Exists(Src))
			{
				try
				{
					// With shell execute, a folder path opens in the system's default handler for
					// folders; the method does nothing if the folder does not exist.
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Src) { UseShellExecute = true })?.Dispose();
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void StartManualDiff()
        {
			StartDiffProcess(m_strManualDiffFileOne, m_strManualDiffFileTwo);
		}

		/// <summary>
		/// Used by UI
		/// </summary>
        public void SelectDiffFileOne()
        {
			SelectDiffFile(ref m_strManualDiffFileOne);
			m_txtManualDiffFileOne.text = m_strManualDiffFileOne;
		}

		/// <summary>
		/// Used by UI
		/// </summary>
		public void SelectDiffFileTwo()
		{
			SelectDiffFile(ref m_strManualDiffFileTwo);
			m_txtManualDiffFileTwo.text = m_strManualDiffFileTwo;
		}

		public void SelectDiffFile(ref string _strFilePath)
		{
			// Opens at the output folder and filters for txt files. Passing by ref lets one method
			// fill either manual path, and a cancelled dialog leaves the old value.
			string[] strLoadResult = StandaloneFileBrowser.OpenFilePanel("Select file to diff.", strGetFileLocation(), "txt", false);

			if (strLoadResult != null && strLoadResult.Length > 0)
			{
				_strFilePath = strLoadResult[0];
			}
		}

		private string strGetFileLocation()
		{
			return m_strFileDataPath;
		}

		private static string strGetEnviromentPathExtension()
		{
			// Example: seed "abc" gives "Build-abc-" followed by the test's timestamp and a slash.
			return $"Build-{m_strCurrentSeedVisual}-{strTestStartTime}/";
		}
	}
}
