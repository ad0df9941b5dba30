/*
 * Provides a screen for toggling collection entries in the progression save data. The player picks
 * a collection type, the matching database is loaded, and one FactionCollectionSelectable row is
 * shown per entry of that type, each with unlock and remove buttons. Rows call back into the
 * static Instance, which writes or removes the guid in ProgressionSaveData, adjusts the entry's
 * collection milestone or collected-amount stat, and recolors the active rows. Rows are pooled by
 * index and reused across type selections. Hiding the screen destroys them and unloads both
 * databases.
 */
using System.Collections.Generic;
using LB_Utility.Singletons;
using ELLEDEX.Artifacts;
using ELLEDEX.Database;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SaveLoad;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UIButton = ELLEDEX.UI.Core.CustomControls.UIButton;

namespace ELLEDEX.UI.Ingame.FactionCollections
{
   /// <summary>
   /// One row of the screen. It shows an entry's name in green when collected and red otherwise,
   /// and it forwards its button clicks to the screen together with its stored index.
   /// </summary>
   public class FactionCollectionSelectable : MonoBehaviour
   {
      [SerializeField]
      private UIButton m_btnUnlockMilestone;
      [SerializeField]
      private UIButton m_btnRemoveMilestone;
      [SerializeField]
      private TextMeshProUGUI m_txtCollectable;

      /// <summary>
      /// Position of this row's entry in the screen's current artifact or data sheet list; set by
      /// SetData.
      /// </summary>
      private int    m_iIndex;
      private bool   m_bUnlocked;

      private void Start()
      {
         // Listeners are added once in Start; reusing the row through SetData keeps them.
         m_btnUnlockMilestone.onClick.AddListener(OnUnlockCollectableButtonClicked);
         m_btnRemoveMilestone.onClick.AddListener(OnRemoveCollectableButtonClicked);
      }

      private void OnDestroy()
      {
         m_btnUnlockMilestone?.onClick.RemoveAllListeners();
         m_btnRemoveMilestone?.onClick.RemoveAllListeners();
      }

      /// <summary>
      /// Called each time a pooled row is reused for another entry, so it overwrites the name, the
      /// index and the color.
      /// </summary>
      public void SetData( string _strText, int _iIndex, bool _bUnlocked )
      {
         m_txtCollectable.text = _strText;

         m_iIndex  = _iIndex;

         UpdateUnlockedState( _bUnlocked );
      }

      public void UpdateUnlockedState( bool _bUnlocked )
      {
         m_bUnlocked = _bUnlocked;

         UpdateFontColor();
      }

      private void UpdateFontColor()
      {
         m_txtCollectable.color = m_bUnlocked ? Color.green: Color.red;
      }

      /// <summary>
      /// Also called by UnlockAll. The row is recolored only on success; the screen's call has
      /// already refreshed all active rows from save data, this one included.
      /// </summary>
      public void OnUnlockCollectableButtonClicked()
      {
         if( FactionCollectionsTestUI.Instance.bTryUnlockCollectable( m_iIndex ) )
         {
            m_bUnlocked = true;

            UpdateFontColor();
         }
      }

      public void OnRemoveCollectableButtonClicked()
      {
         if ( FactionCollectionsTestUI.Instance.bTryRemoveCollectable( m_iIndex ) )
         {
            m_bUnlocked = false;

            UpdateFontColor();
         }
      }
   }

   public class FactionCollectionsTestUI : UIScreenBase
   {
      [SerializeField]
      private RectTransform m_selectableParent = null;
      [SerializeField]
      private FactionCollectionSelectable p_collectionSelectable = null;

      [SerializeField]
      private Button m_btnSelectProps = null;
      [SerializeField]
      private Button m_btnSelectArtifacts = null;
      [SerializeField]
      private Button m_btnSelectCompanions = null;
      [SerializeField]
      private Button m_btnSelectBoss = null;
      [SerializeField]
      private Button m_btnCloseButton = null;
      [SerializeField]
      private Button m_btnReturnButton = null;
      [SerializeField]
      private Button m_btnUnlockAll = null;
      [SerializeField]
      private Button m_btnRemoveAll = null;

      /// <summary>
      /// Invoking this action shows the screen. Awake subscribes ShowCanvas to it and OnDestroy
      /// unsubscribes it.
      /// </summary>
      public static System.Action s_oOpenFactionCollectionTestUI;
      /// <summary>
      /// Set in Awake and used by every row to reach the screen; it holds the most recently awoken
      /// instance.
      /// </summary>
      public static FactionCollectionsTestUI Instance;

      /// <summary>
      /// Filled by GetArtifacts for the Artifacts type; entry i belongs to row i.
      /// </summary>
      private List<IAbilityArtifact> m_liArtifacts = new List<IAbilityArtifact>();
      /// <summary>
      /// Filled by GetDatasheets with only the sheets of the selected type; entry i belongs to row
      /// i.
      /// </summary>
      private List<EntityDataSheet> m_liEntityDataSheets = new List<EntityDataSheet>();
      /// <summary>
      /// Row pool. It only grows until DestroySelectables clears it.
      /// </summary>
      private List< FactionCollectionSelectable> m_liSelectables = new List<FactionCollectionSelectable>();
      /// <summary>
      /// The selected type decides which database, list and save set every later method uses.
      /// </summary>
      private EntityDataSheet.CollectionType m_eCollectionType;

      protected override void Awake()
      {
         base.Awake();
         Instance = this;
         s_oOpenFactionCollectionTestUI += ShowCanvas;
      }

      protected override void OnDestroy()
      {
         base.OnDestroy();
         s_oOpenFactionCollectionTestUI -= ShowCanvas;
      }

      protected override void OnBeforeShowInternal()
      {
         // Pushed here and popped in OnHideInternal, so each show is paired with one hide.
         EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers( ControllerMapRuleSet.Dialogue, false, true );
      }

      private void ShowCanvas()
      {
         Show();
      }

      protected override void OnHideInternal()
      {
         // Returns to the type selection state, then destroys all rows so the next opening
         // instantiates fresh ones. Both databases are unloaded whichever of them was loaded.
         EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers( ControllerMapRuleSet.Dialogue );
         ShowSelectionButtons();
         DeactivateSelectables();
         DestroySelectables();
         GameDatabaseLoader.UnloadDatabases( ScriptableObjectDatabaseType.Artifact, ScriptableObjectDatabaseType.EntityDataSheet );
      }

      public void HideCanvas()
      {
         Hide();
      }

      public void ShowSelectionButtons()
      {
         SetCollectionSelectionButtonStates( true );
         m_btnCloseButton.gameObject.SetActive( true );
         m_btnReturnButton.gameObject.SetActive( false );
         m_btnUnlockAll.gameObject.SetActive( false );
         m_btnRemoveAll.gameObject.SetActive( false );
         // Later refreshes only touch active rows. Without this step, rows left active from a
         // longer list would be matched to indexes past the end of the new list.
         DeactivateSelectables();
      }

      public void OnCollectionTypeSelected( int _iCollectionIndex )
      {
         // The int is cast without checks. A value that matches no listed case makes
         // LoadCollectableDatabase do nothing, while the buttons still switch to the list state.
         m_eCollectionType = ( EntityDataSheet.CollectionType ) _iCollectionIndex;
         SetCollectionSelectionButtonStates( false );
         m_btnCloseButton.gameObject.SetActive( false );
         m_btnReturnButton.gameObject.SetActive( true );
         m_btnUnlockAll.gameObject.SetActive( true );
         m_btnRemoveAll.gameObject.SetActive( true );
         // The rows are built in the database load callback, not here.
         LoadCollectableDatabase();
      }
      
      private void SetCollectionSelectionButtonStates( bool _bEnable )
      {
         List< Button> btns = new List<Button>() { m_btnSelectProps, m_btnSelectArtifacts, m_btnSelectCompanions, m_btnSelectBoss };
         for( int i = 0; i < btns.Count; i++ )
         {
            btns[ i ].gameObject.SetActive( _bEnable );
         }
      }

      private void LoadCollectableDatabase()
      {
         switch( m_eCollectionType )
         {
            // Props, bosses and companions share the entity data sheet database; GetDatasheets
            // then filters it by type.
            case EntityDataSheet.CollectionType.Props:
            case EntityDataSheet.CollectionType.Bosses:
            case EntityDataSheet.CollectionType.Companions:
               GameDatabaseLoader.LoadDatabase( ScriptableObjectDatabaseType.EntityDataSheet, OnEntityDataSheetDatabaseLoaded );
               break;

            case EntityDataSheet.CollectionType.Artifacts:
               GameDatabaseLoader.LoadDatabase( ScriptableObjectDatabaseType.Artifact, OnArtifactDatabaseLoaded );
               break;

            default:
               break;
         }
      }

      private void OnEntityDataSheetDatabaseLoaded( ScriptableObjectDatabase _databaseSO )
      {
         CreateDataSheetDisplay( _databaseSO );
      }

      private void OnArtifactDatabaseLoaded( ScriptableObjectDatabase _databaseSO )
      {
         CreateArtifactDisplay( _databaseSO );
      }

      private void CreateArtifactDisplay( ScriptableObjectDatabase _artifactDatabase )
      {
         GetArtifacts( _artifactDatabase );

         for( int i = 0; i < m_liArtifacts.Count; i++ )
         {
            IAbilityArtifact artifact = m_liArtifacts[ i ];
            FactionCollectionSelectable selectable = GetSelectable( i );
            bool bIsUnlocked = bIsCollectableUnlocked( artifact.strGuid );
            selectable.gameObject.SetActive( true );

            // Rows at indexes 0, 8, 16 and so on get the name of the artifact's IModifyAbility put
            // in front; the other rows show only the artifact's name.
            string strArtifactText = i % 8 == 0 ? artifact.IModifyAbility.strGetName() + " " + artifact.strGetName() : artifact.strGetName();
            selectable.SetData( strArtifactText, i, bIsUnlocked );
         }
      }

      private void CreateDataSheetDisplay( ScriptableObjectDatabase _dataSheetDataBase )
      {
         GetDatasheets( _dataSheetDataBase );

         for( int i = 0; i < m_liEntityDataSheets.Count; i++ )
         {
            EntityDataSheet dataSheet = m_liEntityDataSheets[ i ];
            FactionCollectionSelectable selectable = GetSelectable( i );
            bool bIsUnlocked = bIsCollectableUnlocked( dataSheet.strGuid );
            selectable.gameObject.SetActive( true );
            selectable.SetData( dataSheet.strDebugName, i, bIsUnlocked );
         }
      }

      /// <summary>
      /// Returns pooled row _iIndex or instantiates a new one under m_selectableParent. Both
      /// callers ask for indexes in order from 0, so a miss has _iIndex equal to Count. For
      /// example, with 3 pooled rows, asking for index 3 creates and appends the fourth.
      /// </summary>
      private FactionCollectionSelectable GetSelectable( int _iIndex )
      {
         if( m_liSelectables.Count > _iIndex )
         {
            return m_liSelectables[ _iIndex ];
         }
         else
         {
            FactionCollectionSelectable selectable = Instantiate( p_collectionSelectable, m_selectableParent );
            m_liSelectables.Add( selectable );
            return selectable;
         }
      }

      /// <summary>
      /// Checks the static save set for the selected type; a type that matches no case counts as
      /// not collected.
      /// </summary>
      private bool bIsCollectableUnlocked( string _strGuid )
      {
         switch( m_eCollectionType )
         {
            case EntityDataSheet.CollectionType.Props:
               return ProgressionSaveData.s_hashCollectedPropEntities.Contains( _strGuid );

            case EntityDataSheet.CollectionType.Bosses:
               return ProgressionSaveData.s_hashCollectedBossEntities.Contains( _strGuid );

            case EntityDataSheet.CollectionType.Companions:
               return ProgressionSaveData.s_hashCollectedCompanionEntities.Contains( _strGuid );

            case EntityDataSheet.CollectionType.Artifacts:
               return ProgressionSaveData.s_hashCollectedArtifacts.Contains( _strGuid );

            default:
               return false;
         }
      }

      /// <summary>
      /// Re-reads every active row from save data, matching row i to entry i of the list for the
      /// current type. This works because the display methods activate row i for entry i, and
      /// ShowSelectionButtons deactivates all rows before a new type is chosen.
      /// </summary>
      private void UpdateSelectables()
      {
         for( int i = 0; i < m_liSelectables.Count; i++ )
         {
            if( m_liSelectables[ i ].isActiveAndEnabled )
            {
               string strGuid = m_eCollectionType == EntityDataSheet.CollectionType.Artifacts ? m_liArtifacts[ i ].strGuid : m_liEntityDataSheets[ i ].strGuid;
               bool bIsUnlocked = bIsCollectableUnlocked( strGuid );

               m_liSelectables[ i ].UpdateUnlockedState( bIsUnlocked );
            }
         }
      }

      /// <summary>
      /// Rebuilds m_liEntityDataSheets with only the sheets of the selected collection type, in the
      /// dictionary's enumeration order.
      /// </summary>
      private void GetDatasheets( ScriptableObjectDatabase _entityDataSheetDatabase )
      {
         Dictionary< string, ScriptableObject> dGuidToData = _entityDataSheetDatabase.GetGuidDictionary();
         m_liEntityDataSheets.Clear();

         EntityDataSheet entityDatasheet;
         foreach( KeyValuePair<string, ScriptableObject> iterDatasheetPair in dGuidToData )
         {
            if ( _entityDataSheetDatabase.bTryGetScriptableObject( iterDatasheetPair.Key, out entityDatasheet ) )
            {
               if( entityDatasheet.eCollectionType == m_eCollectionType )
               {
                  m_liEntityDataSheets.Add( entityDatasheet );
               }
            }
         }
      }

      /// <summary>
      /// Each key is first looked up as ArtifactData. Only when that lookup succeeds but yields
      /// null is the same key retried as AbilityChainArtifactData. Keys whose first lookup fails
      /// are skipped.
      /// </summary>
      private void GetArtifacts( ScriptableObjectDatabase _artifactDatabase )
      {
         Dictionary< string, ScriptableObject> dGuidToData = _artifactDatabase.GetGuidDictionary();
         m_liArtifacts.Clear();

         AbilityChainArtifactData abilityChainArtifactData;
         ArtifactData artifactData;
         foreach( KeyValuePair<string, ScriptableObject> iterArtifactPair in dGuidToData )
         {
            if( _artifactDatabase.bTryGetScriptableObject( iterArtifactPair.Key, out artifactData ) )
            {
               if( artifactData != null )
               {
                  m_liArtifacts.Add( artifactData );
               }
               else if( _artifactDatabase.bTryGetScriptableObject( iterArtifactPair.Key, out abilityChainArtifactData ) )
               {
                  if( abilityChainArtifactData != null )
                  {
                     m_liArtifacts.Add( abilityChainArtifactData );
                  }
               }
            }
         }
      }

      /// <summary>
      /// Goes through the active rows in order. Each row's click path refreshes all active rows, so
      /// n rows cause n full refreshes.
      /// </summary>
      public void UnlockAll()
      {
         for( int i = 0; i < m_liSelectables.Count; i++ )
         {
            if( m_liSelectables[i].isActiveAndEnabled )
            {
               m_liSelectables[ i ].OnUnlockCollectableButtonClicked();
            }
         }
      }

      public void RemoveAll()
      {
         for( int i = 0; i < m_liSelectables.Count; i++ )
         {
            if ( m_liSelectables[ i ].isActiveAndEnabled )
            {
               m_liSelectables[ i ].OnRemoveCollectableButtonClicked();
            }
         }
      }

      /// <summary>
      /// Returns true for every listed type, whether or not the guid was already collected; only a
      /// type that matches no case returns false and skips the refresh. Save data, milestone and
      /// stat change only for a guid not yet collected, so unlocking twice adds nothing.
      /// </summary>
      public bool bTryUnlockCollectable( int _iIndex )
      {
         string strGuid;
         bool bSuccessfullyUnlocked = false;

         switch( m_eCollectionType )
         {
            case EntityDataSheet.CollectionType.Props:
               strGuid = m_liEntityDataSheets[ _iIndex ].strGuid;
               if ( !ProgressionSaveData.s_hashCollectedPropEntities.Contains( strGuid ) )
               {
                  ProgressionSaveData.SaveCollectedPropEntity( strGuid );
                  // An entity may carry a collection milestone; TryUnlockCollectionMilestone
                  // ignores a null one.
                  TryUnlockCollectionMilestone( m_liEntityDataSheets[ _iIndex ].CollectionMilestone, m_liEntityDataSheets[ _iIndex ].strDebugName );
               }
               bSuccessfullyUnlocked = true;
               break;

            case EntityDataSheet.CollectionType.Bosses:
               strGuid = m_liEntityDataSheets[ _iIndex ].strGuid;
               if( !ProgressionSaveData.s_hashCollectedBossEntities.Contains( strGuid ) )
               {
                  ProgressionSaveData.SaveCollectedBossEntity( m_liEntityDataSheets[ _iIndex ].strGuid );
                  TryUnlockCollectionMilestone( m_liEntityDataSheets[ _iIndex ].CollectionMilestone, m_liEntityDataSheets[ _iIndex ].strDebugName );
               }
               bSuccessfullyUnlocked = true;
               break;

            case EntityDataSheet.CollectionType.Companions:
               strGuid = m_liEntityDataSheets[ _iIndex ].strGuid;
               if( !ProgressionSaveData.s_hashCollectedCompanionEntities.Contains( strGuid ) )
               {
                  ProgressionSaveData.SaveCollectedCompaniedEntity( m_liEntityDataSheets[ _iIndex ].strGuid );
                  TryUnlockCollectionMilestone( m_liEntityDataSheets[ _iIndex ].CollectionMilestone, m_liEntityDataSheets[ _iIndex ].strDebugName );
               }
               bSuccessfullyUnlocked = true;
               break;

            case EntityDataSheet.CollectionType.Artifacts:
               strGuid = m_liArtifacts[ _iIndex ].strGuid;
               if( !ProgressionSaveData.s_hashCollectedArtifacts.Contains( strGuid ) )
               {
                  ProgressionSaveData.SaveCollectedArtifact( m_liArtifacts[ _iIndex ].strGuid );

                  // Artifacts change a collected-amount stat instead of a milestone: +1 here and
                  // -1 on removal. Both paths check the save set first, so each guid adds to the
                  // stat at most once until it is removed.
                  if( m_liArtifacts[ _iIndex ].CollectedAmountStatSO != null )
                  {
                     StatTracker.Instance.ModifyStat( m_liArtifacts[ _iIndex ].CollectedAmountStatSO, 1 );
                  }
               }
               bSuccessfullyUnlocked = true;
               break;

            default:
               break;
         }

         if( bSuccessfullyUnlocked )
         {
            UpdateSelectables();
         }

         return bSuccessfullyUnlocked;
      }

      /// <summary>
      /// A null milestone is skipped. Otherwise the milestone is unlocked in save data and the
      /// change is logged in yellow rich text.
      /// </summary>
      private void TryUnlockCollectionMilestone( ProgressionMilestoneBase_SO _milestone, string _strElementName )
      {
         if( _milestone == null )
         {
            return;
         }

         ProgressionSaveData.bUnlockProgressionMilestone( _milestone );

         Debug.Log( "<color=yellow> Milestone <<" + _milestone.strGetName() + ">> was added, because " + _strElementName + " was added to the collection! </color>" );
      }

      /// <summary>
      /// Removal counterpart of TryUnlockCollectionMilestone, with the same null skip and log.
      /// </summary>
      private void TryRemoveCollectionMilestone( ProgressionMilestoneBase_SO _milestone, string _strElementName )
      {
         if( _milestone == null )
         {
            return;
         }

         ProgressionSaveData.bRemoveProgressionMilestone( _milestone );

         Debug.Log( "<color=yellow> Milestone <<" + _milestone.strGetName() + ">> was removed, because " + _strElementName + " was removed from the collection! </color>" );
      }

      /// <summary>
      /// Mirrors bTryUnlockCollectable. It returns true for every listed type even when the guid
      /// was not collected, while save data, milestone and stat change only for a collected guid.
      /// </summary>
      public bool bTryRemoveCollectable( int _iIndex )
      {
         string strGuid;
         bool bSuccessfullyRemoved = false;

         switch( m_eCollectionType )
         {
            case EntityDataSheet.CollectionType.Props:
               strGuid = m_liEntityDataSheets[ _iIndex ].strGuid;
               if ( ProgressionSaveData.s_hashCollectedPropEntities.Contains( strGuid ) )
               {
                  ProgressionSaveData.RemoveCollectedPropEntity( strGuid );
                  TryRemoveCollectionMilestone( m_liEntityDataSheets[ _iIndex ].CollectionMilestone, m_liEntityDataSheets[ _iIndex ].strDebugName );
               }
               bSuccessfullyRemoved = true;
               break;

            case EntityDataSheet.CollectionType.Bosses:
               strGuid = m_liEntityDataSheets[ _iIndex ].strGuid;
               if( ProgressionSaveData.s_hashCollectedBossEntities.Contains( strGuid ) )
               {
                  ProgressionSaveData.RemoveCollectedBossEntity( m_liEntityDataSheets[ _iIndex ].strGuid );
                  TryRemoveCollectionMilestone( m_liEntityDataSheets[ _iIndex ].CollectionMilestone, m_liEntityDataSheets[ _iIndex ].strDebugName );
               }
               bSuccessfullyRemoved = true;
               break;

            case EntityDataSheet.CollectionType.Companions:
               strGuid = m_liEntityDataSheets[ _iIndex ].strGuid;
               if( ProgressionSaveData.s_hashCollectedCompanionEntities.Contains( strGuid ) )
               {
                  ProgressionSaveData.RemoveCollectedCompaniedEntity( m_liEntityDataSheets[ _iIndex ].strGuid );
                  TryRemoveCollectionMilestone( m_liEntityDataSheets[ _iIndex ].CollectionMilestone, m_liEntityDataSheets[ _iIndex ].strDebugName );
               }
               bSuccessfullyRemoved = true;
               break;

            case EntityDataSheet.CollectionType.Artifacts:
               strGuid = m_liArtifacts[ _iIndex ].strGuid;
               if( ProgressionSaveData.s_hashCollectedArtifacts.Contains( strGuid ) )
               {
                  ProgressionSaveData.RemoveCollectedArtifact( m_liArtifacts[ _iIndex ].strGuid );

                  if( m_liArtifacts[ _iIndex ].CollectedAmountStatSO != null )
                  {
                     StatTracker.Instance.ModifyStat( m_liArtifacts[ _iIndex ].CollectedAmountStatSO, -1 );
                  }
               }
               bSuccessfullyRemoved = true;
               break;

            default:
               break;
         }

         if( bSuccessfullyRemoved )
         {
            UpdateSelectables();
         }

         return bSuccessfullyRemoved;
      }

      /// <summary>
      /// Unity's Destroy takes effect after the current frame, but the list is emptied at once, so
      /// later GetSelectable calls instantiate new rows.
      /// </summary>
      private void DestroySelectables()
      {
         for( int i =  m_liSelectables.Count - 1; i >= 0; i-- )
         {
            Destroy( m_liSelectables[ i ].gameObject );
         }
         m_liSelectables.Clear();
      }

      /// <summary>
      /// Hides the rows without destroying them, so GetSelectable can reuse them for the next type.
      /// </summary>
      private void DeactivateSelectables()
      {
         for( int i = 0; i < m_liSelectables.Count; i++ )
         {
            m_liSelectables[ i ].gameObject.SetActive( false );
         }
      }
   }
}
