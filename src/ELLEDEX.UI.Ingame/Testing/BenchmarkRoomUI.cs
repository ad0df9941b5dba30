/*
 * A testing screen that loads one dungeon room on its own. Each time it is shown it loads a floor
 * data collection through Addressables and fills the floor, room and lighting dropdowns from it.
 * Changing the floor refills the room and lighting lists. EnterRoom hides the screen and requests
 * a hard-cut loading transition. It then unloads all scenes and loads the room's static
 * environment scene, a props scene and, unless skipped, its audio scene. Once those load, a
 * daytime is requested, random or chosen by index, and the players are teleported to the first
 * SingleEntitySpawner found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using TMPro;
using ELLEDEX.UI.Core;
using ELLEDEX.SceneManagement;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.World;
using ELLEDEX.Entities;
using ELLEDEX.Environment;

namespace ELLEDEX.UI.Ingame.Testing
{
	public class BenchmarkRoomUI : UIScreenBase
	{
		#region Serialized Fields
		/// <summary>
		/// Loaded again on every show and released on every hide.
		/// </summary>
		[SerializeField]
		private AssetReference m_floorDataCollectionReference;
		[SerializeField]
		private TMP_Dropdown m_floordataSelectionDropDown;
		[SerializeField]
		private TMP_Dropdown m_floorRoomsSelectionDropDown;
		/// <summary>
		/// Option 0 of this dropdown is always the "None (Random)" entry.
		/// </summary>
		[SerializeField]
		private TMP_Dropdown m_floorLightingSelectionDropDown;
		/// <summary>
		/// When on, the room's environment audio scene is left out of the load.
		/// </summary>
		[SerializeField]
		private Toggle m_skipAudioSceneLoad;
		#endregion

		#region Non-Serialized Fields
		/// <summary>
		/// Set to the first floor when the collection loads and afterwards by the floor dropdown;
		/// both the room and lighting lists are built from it.
		/// </summary>
		[NonSerialized]
		private DungeonFloorData m_selectedFloorData;
		/// <summary>
		/// The room whose scenes OnLoadingScreenFadedIn loads. It is reset to the first entry of
		/// the combined room list whenever the list is rebuilt.
		/// </summary>
		[NonSerialized]
		private DungeonRoomData m_selectedRoomData;
		[NonSerialized]
		private AssetReferenceSceneAsset m_selectedLightingScene;
		#endregion

		#region Variables
		/// <summary>
		/// Parallel to the room dropdown options, so dropdown index i selects m_liRooms[i].
		/// </summary>
		private List<DungeonRoomData> m_liRooms = new List<DungeonRoomData>();
		/// <summary>
		/// Slot 0 holds null for the "None (Random)" entry, so indices line up with the lighting
		/// dropdown.
		/// </summary>
		private List<AssetReferenceSceneAsset> m_liLightingScenes = new List<AssetReferenceSceneAsset>();

		/// <summary>
		/// Drives LoadLightingScene: 0 means a random daytime, and any other value picks a daytime
		/// by position.
		/// </summary>
		private int m_iSelectedLightingSceneIndex = 0;

		private int m_iPlayerID;
		private bool m_bSkipAudioScene = false;

		/// <summary>
		/// Result is only usable after a successful completion. UnloadData releases the handle.
		/// </summary>
		private AsyncOperationHandle<DungeonFloorDataCollection> m_floorCollectionOperationHandle;
		/// <summary>
		/// Reads straight from the handle, so it is only meaningful between a successful
		/// OnFloorCollectionLoaded and the next UnloadData.
		/// </summary>
		private DungeonFloorDataCollection DungeonFloorDataCollection => m_floorCollectionOperationHandle.Result;

		#endregion

		#region Private
		#region Lifecycle
		/// <summary>
		/// The listeners are added once for the component's lifetime and removed in OnDestroy.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			m_floordataSelectionDropDown.onValueChanged.AddListener(OnFloorDataDropDownChanged);
			m_floorRoomsSelectionDropDown.onValueChanged.AddListener(OnRoomDropDownChanged);
			m_floorLightingSelectionDropDown.onValueChanged.AddListener(OnLightingDropDownChanged);
			m_skipAudioSceneLoad.onValueChanged.AddListener(OnSkipAudioSceneLoadChanged);
		}

		protected override void OnBeforeShowInternal()
		{
			EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.INTERACTABLE_MENU);

			// The load is asynchronous, so the dropdowns stay empty until OnFloorCollectionLoaded
			// runs.
			LoadDungeonData();
		}

		private void ShowCanvas(int _iPlayerID)
		{
			m_iPlayerID = _iPlayerID;
			Show();
		}

		protected override void OnHideInternal()
		{
			UnloadData();
			EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.INTERACTABLE_MENU);
		}

		public void HideCanvas()
		{
			Hide();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			m_floordataSelectionDropDown?.onValueChanged.RemoveListener(OnFloorDataDropDownChanged);
			m_floorRoomsSelectionDropDown?.onValueChanged.RemoveListener(OnRoomDropDownChanged);
			m_floorLightingSelectionDropDown?.onValueChanged.RemoveListener(OnLightingDropDownChanged);
			m_skipAudioSceneLoad.onValueChanged?.RemoveListener(OnSkipAudioSceneLoadChanged);
		}
		#endregion

		/// <summary>
		/// The IsValid check skips handles that were never loaded and the one the failed-load path
		/// has already released. The lighting dropdown is not cleared here, because
		/// AddLightingSceneDropDownValues clears it itself.
		/// </summary>
		private void UnloadData()
		{
			if (m_floorCollectionOperationHandle.IsValid())
			{
				Addressables.Release(m_floorCollectionOperationHandle);
			}
			m_floordataSelectionDropDown.ClearOptions();
			m_floorRoomsSelectionDropDown.ClearOptions();
			// Clearing the list together with the room options keeps the Count check in
			// AddRoomDropDownValues consistent: an empty list means an empty dropdown.
			m_liRooms.Clear();
			m_liLightingScenes.Clear();
		}

		private void LoadDungeonData()
		{
			// The handle is stored so that UnloadData can release it when the screen hides.
			m_floorCollectionOperationHandle = m_floorDataCollectionReference.LoadAssetAsync<DungeonFloorDataCollection>();
			m_floorCollectionOperationHandle.Completed += OnFloorCollectionLoaded;
		}

		private void OnSkipAudioSceneLoadChanged(bool _bEnabled)
		{
			m_bSkipAudioScene = _bEnabled;
		}

		private void OnFloorCollectionLoaded(AsyncOperationHandle<DungeonFloorDataCollection> _operationHandle)
		{
			// On failure the handle is released here and the dropdowns stay empty.
			if (_operationHandle.Status != AsyncOperationStatus.Succeeded)
			{
				Debug.LogError("Failed to load Dungeon Floor Data Collection!");
				Addressables.Release(_operationHandle);
				return;
			}

			// Names go in collection order, so a floor dropdown index maps straight into
			// liDungeonFloorData. Setting the value without notifying avoids
			// OnFloorDataDropDownChanged rebuilding the lists a second time.
			m_floordataSelectionDropDown.AddOptions(DungeonFloorDataCollection.liDungeonFloorData.Select(x => x.name).ToList());
			m_floordataSelectionDropDown.SetValueWithoutNotify(0);
			// Requires at least one floor in the collection.
			m_selectedFloorData = DungeonFloorDataCollection.liDungeonFloorData[0];

			// Both builders read m_selectedFloorData, so it must be set first.
			AddRoomDropDownValues();
			AddLightingSceneDropDownValues();
		}


		private void OnFloorDataDropDownChanged(int _iIndex)
		{
			m_selectedFloorData = DungeonFloorDataCollection.liDungeonFloorData[_iIndex];
			Debug.Log($"Selected FloorData Index is {_iIndex}");
			AddRoomDropDownValues();
			AddLightingSceneDropDownValues();
		}

		private void OnRoomDropDownChanged(int _iIndex)
		{
			m_selectedRoomData = m_liRooms[_iIndex];
		}

		private void OnLightingDropDownChanged(int _iIndex)
		{
			m_selectedLightingScene = m_liLightingScenes[_iIndex];
			m_iSelectedLightingSceneIndex = _iIndex;
		}

		/// <summary>
		/// Joins the floor's five room lists in a fixed order (entry, A, B, C, exit), once as names
		/// for the dropdown and once as data for m_liRooms, so each index means the same room in
		/// both. Example: with 2 entry rooms and 3 rooms in list A, index 2 is the first room of
		/// list A.
		/// </summary>
		private void AddRoomDropDownValues()
		{
			if(m_liRooms.Count > 0)
			{
				m_liRooms.Clear();
				m_floorRoomsSelectionDropDown.ClearOptions();
			}

			List<string> liOptions = new();

			liOptions.AddRange(m_selectedFloorData.EntryRoomsList.liRoomsList.Select(x => x.name).ToList());
			liOptions.AddRange(m_selectedFloorData.RoomsListA.liRoomsList.Select(x => x.name).ToList());
			liOptions.AddRange(m_selectedFloorData.RoomsListB.liRoomsList.Select(x => x.name).ToList());
			liOptions.AddRange(m_selectedFloorData.RoomsListC.liRoomsList.Select(x => x.name).ToList());
			liOptions.AddRange(m_selectedFloorData.ExitRoomsList.liRoomsList.Select(x => x.name).ToList());

			m_liRooms.AddRange(m_selectedFloorData.EntryRoomsList.liRoomsList);
			m_liRooms.AddRange(m_selectedFloorData.RoomsListA.liRoomsList);
			m_liRooms.AddRange(m_selectedFloorData.RoomsListB.liRoomsList);
			m_liRooms.AddRange(m_selectedFloorData.RoomsListC.liRoomsList);
			m_liRooms.AddRange(m_selectedFloorData.ExitRoomsList.liRoomsList);

			m_floorRoomsSelectionDropDown.AddOptions(liOptions);

			// Requires at least one room across the five lists; with none, index 0 is out of
			// range.
			m_selectedRoomData = m_liRooms[0];
			m_floorRoomsSelectionDropDown.SetValueWithoutNotify(0);
		}

		/// <summary>
		/// Puts "None (Random)" first in the options and null first in m_liLightingScenes, so
		/// dropdown index i ≥ 1 is arFloorLightingScenes[i - 1]. Each floor change resets the
		/// selection to random.
		/// </summary>
		private void AddLightingSceneDropDownValues()
		{
			m_floorLightingSelectionDropDown.ClearOptions();
			m_liLightingScenes.Clear();
			List<string> liOptions = new();
			liOptions.Add("None (Random)");
			liOptions.AddRange(m_selectedFloorData.arFloorLightingScenes.Select(x => x.strSceneName).ToList());

			m_liLightingScenes.Add(null);
			m_liLightingScenes.AddRange(m_selectedFloorData.arFloorLightingScenes);

			m_floorLightingSelectionDropDown.AddOptions(liOptions);
			m_selectedLightingScene = m_liLightingScenes[0];
			m_iSelectedLightingSceneIndex = 0;
			m_floorLightingSelectionDropDown.SetValueWithoutNotify(0);
		}

		public void EnterRoom()
		{
			HideCanvas();
			LoadingScreen.RequestTransition(TransitionType.HARD_CUT, true, OnLoadingScreenFadedIn);
		}

		private void OnLoadingScreenFadedIn()
		{
			// Checks encounter types in a fixed priority (generic, goal, event, challenge, shop)
			// and returns the props scene of the first design scene of the first type the room
			// has. A room with none yields null, and that null is still added to sceneList.
			AssetReferenceSceneAsset GetPropScene()
			{
				if(m_selectedRoomData.bHasGenericEncounter)
				{
					return m_selectedRoomData.liGenericEncounterDesignScenes[0].EnvironmentProps;
				}

				if(m_selectedRoomData.bHasGoalEncounter)
				{
					return m_selectedRoomData.liGoalEncounterDesignScenes[0].EnvironmentProps;
				}

				if(m_selectedRoomData.bHasEventEncounter)
				{
					return m_selectedRoomData.liEventEncounterDesignScenes[0].EnvironmentProps;
				}

				if(m_selectedRoomData.bHasChallengeEncounter)
				{
					return m_selectedRoomData.liChallengeEncounterDesignScenes[0].EnvironmentProps;
				}

				if(m_selectedRoomData.bHasShopEncounter)
				{
					return m_selectedRoomData.liShopEncounterDesignScenes[0].EnvironmentProps;
				}

                return null;
            }

			// Load order: static environment, then props, then the optional audio scene.
			List<AssetReferenceSceneAsset> sceneList = new()
			{
				m_selectedRoomData.StaticEnvironmentScene,
				GetPropScene(),
			};

			if(!m_bSkipAudioScene)
			{				
				sceneList.Add(m_selectedRoomData.EnvironmentAudioScene);
			}

			// LoadLightingScene runs as the callback once the current scenes are unloaded and
			// these are loaded.
			UnitySceneManager.Instance.UnloadAllThenLoadScenes(true, sceneList, LoadLightingScene);
		}

		/// <summary>
		/// Ends by teleporting the players on both paths. Example: a dropdown index of 3 requests
		/// Daytime value 2. Only the entry's position is used, not the selected scene asset.
		/// </summary>
		private void LoadLightingScene()
		{
			// Currently, None is in index 0 and will load a random Lighting Scene.
			if(m_iSelectedLightingSceneIndex == 0)
			{
				// The random daytime scene gets TeleportPlayer as its completion callback.
				DaytimeManager.LoadRandomDaytimeScene(TeleportPlayer);
				return;
			}

			// This is done as we want to be able to select "None" but LightingScenes don't actually contain a "None" option,
			// so we need to select index 0 for "None", which would be -1 in a LightingScenes array.
			DaytimeManager.RequestDaytimeChange((DaytimeManager.Daytime)m_iSelectedLightingSceneIndex - 1, () =>
			{
				TeleportPlayer();
			});
		}

		/// <summary>
		/// Places the two players and their companions 1 unit apart straight above the anchor, all
		/// with identity rotation. Example: an anchor at (5,0,2) gives P1 (5,0,2), P2 (5,1,2), P1
		/// companion (5,2,2) and P2 companion (5,3,2).
		/// </summary>
		private WorldTeleportationData GetTeleportationData(Vector3 _v3AnchorPos)
		{
			return new WorldTeleportationData
			{
				m_v3TeleportPosP1 = _v3AnchorPos,
				m_v3TeleportPosP2 = _v3AnchorPos + new Vector3(0, 1f, 0),
				m_v3TeleportPosP1Companion = _v3AnchorPos + new Vector3(0, 2f, 0),
				m_v3TeleportPosP2Companion = _v3AnchorPos + new Vector3(0, 3f, 0),
				m_qTeleportRotationP1 = Quaternion.identity,
				m_qTeleportRotationP1Companion = Quaternion.identity,
				m_qTeleportRotationP2 = Quaternion.identity,
				m_qTeleportRotationP2Companion = Quaternion.identity,
			};
		}

		private void TeleportPlayer()
		{
			// The first SingleEntitySpawner that FindObjectOfType returns in the loaded scenes is
			// the start point. If there is none, the players are not moved.
			SingleEntitySpawner startAnchor = FindObjectOfType<SingleEntitySpawner>();
			if(startAnchor != null)
			{
				EntityPossessionManager.Instance.TeleportPlayersNoTransition(GetTeleportationData(startAnchor.transform.position));
			}
		}

		#endregion
	}
}
