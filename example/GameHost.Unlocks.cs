using System;
using System.Collections.Generic;
using ELLEDEX.Database;
using ELLEDEX.InputUtils;
using ELLEDEX.LostSchoolmates;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.GenericUnlockUI;
using ELLEDEX.UI.Ingame.Schoolmates;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The developers' unlock screens as the scene holds them: the generic unlock screen with the milestones of its
    /// categories' labels, the lost schoolmates screen with the milestone databases that hold the schoolmates; the
    /// commands that open them as the hub's objects do, and the one that shows the colours of texts.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The labels of the unlock screen's categories and the milestones that have them.
        /// </summary>
        private static readonly (string, string[])[] s_arUnlockCategories =
        {
            ("Unlockables_Story", new[] { "Chapter1", "Chapter2", "Chapter3" }),
            ("Unlockables_Secrets", new[] { "HiddenLibrary", "SecretGarden" }),
            ("Unlockables_Relics", new[] { "OldKey" }),
        };

        /// <summary>
        /// The lost schoolmates of the milestone databases 0 to 3 (2 and 3 hold none); each also holds the milestone Chapter3.
        /// </summary>
        private static readonly string[][] s_arSchoolmateDatabases =
        {
            new[] { "Mira", "Tobin", "Ilse" },
            new[] { "Oskar", "Wren" },
            new string[0],
            new string[0],
        };

        /// <summary>
        /// Fills the catalog and the milestone databases before either screen is built, then builds
        /// both screens with their buttons.
        /// </summary>
        private void BuildUnlocks(SceneBuilder _builder)
        {
            foreach ((string strLabel, string[] arMilestones) in s_arUnlockCategories)
            {
                // Each milestone goes into the catalog under its category's label, so a screen
                // given that label finds, for example, the three Story chapters.
                Array.ForEach(arMilestones, _strName => Addressables.AddToCatalog(_strName, Item<ProgressionMilestoneBase_SO>(_strName), strLabel));
            }
            // The loop runs over databases 0 to 3, so it relies on MilestoneDatabase0 to
            // MilestoneDatabase3 being consecutive enum members.
            for (int i = 0; i < s_arSchoolmateDatabases.Length; i++)
            {
                List<ScriptableObjectDatabase.Entry> liEntries = new List<ScriptableObjectDatabase.Entry>();
                foreach (string strName in s_arSchoolmateDatabases[i])
                {
                    LostSchoolmate_SO schoolmateSO = Item<LostSchoolmate_SO>(strName);
                    // A schoolmate's entry is keyed by the schoolmate's own strGuid.
                    liEntries.Add(new ScriptableObjectDatabase.Entry { m_strGuid = schoolmateSO.strGuid, m_asset = schoolmateSO });
                }
                // Every database gets Chapter3 last, keyed by its name. Databases 2 and 3
                // therefore hold exactly this one entry.
                liEntries.Add(new ScriptableObjectDatabase.Entry { m_strGuid = "Chapter3", m_asset = Item<ProgressionMilestoneBase_SO>("Chapter3") });
                // For i = 2 the name is "MilestoneDatabase2". An enum value with no member would
                // print as its number instead.
                ScriptableObjectDatabase databaseSO = Item<ScriptableObjectDatabase>((ScriptableObjectDatabaseType.MilestoneDatabase0 + i).ToString());
                // The whole entry list replaces whatever the database held before.
                SceneBuilder.Set(databaseSO, "m_liEntries", liEntries);
                Addressables.AddToCatalog(databaseSO.name, databaseSO);
            }

            // The unlock screen: its category toggles in a group, a grid of two unlockables a page whose buttons unlock
            // and remove their unlockable, the page buttons and the buttons for a page and for all.
            _builder.SetCollectionSize(typeof(GenericUnlockUI), "m_arCategories", 0);
            // Create wires the serialized fields, so the size of m_arCategories must be set before
            // this call; it therefore starts empty.
            GenericUnlockUI unlockUI = _builder.Create<GenericUnlockUI>("GenericUnlockUI", null);
            unlockUI.gameObject.AddComponent<GraphicRaycaster>();
            // Two per page makes paging reachable: the three Story milestones fill one page of two
            // and one page of one.
            SceneBuilder.Set(unlockUI, "m_iGridElementsPerPage", 2);
            object categorySpawner = SceneBuilder.Get(unlockUI, "m_categoryToggleSpawner");
            // The category toggles are grouped through this object's ToggleGroup, so only one can
            // be on at a time.
            Transform tCategories = _builder.Create("Categories", unlockUI.transform, typeof(ToggleGroup)).transform;
            SceneBuilder.Set(categorySpawner, "m_rtParent", tCategories);
            // The builder already made two toggles under the screen for m_arElements. They are
            // moved under the spawner's new parent.
            foreach (ColoredTextToggle toggle in (ColoredTextToggle[])SceneBuilder.Get(categorySpawner, "m_arElements"))
            {
                // Passing false keeps the element's local position and scale instead of its world
                // ones.
                toggle.transform.SetParent(tCategories, false);
            }
            object gridSpawner = SceneBuilder.Get(unlockUI, "m_gridElementSpawner");
            Transform tGrid = ((Component)SceneBuilder.Get(unlockUI, "m_grid")).transform;
            SceneBuilder.Set(gridSpawner, "m_rtParent", tGrid);
            foreach (GenericUnlockSelectable element in (GenericUnlockSelectable[])SceneBuilder.Get(gridSpawner, "m_arElements"))
            {
                element.transform.SetParent(tGrid, false);
                // Each of the grid's two elements gets its own Unlock and Remove buttons, bound to
                // that element.
                AddButton(_builder, ((Component)SceneBuilder.Get(element, "m_btnUnlock")).gameObject, "Unlock", element.OnUnlockButtonClicked);
                AddButton(_builder, ((Component)SceneBuilder.Get(element, "m_btnRemove")).gameObject, "Remove", element.OnRemoveButtonClicked);
            }
            AddButton(_builder, (GameObject)SceneBuilder.Get(unlockUI, "m_goBtnPreviousGridPage"), "Previous page", () => unlockUI.NavigateGridPage(-1));
            AddButton(_builder, (GameObject)SceneBuilder.Get(unlockUI, "m_goBtnNextGridPage"), "Next page", () => unlockUI.NavigateGridPage(1));
            AddButton(_builder, unlockUI.transform, "UnlockPageButton", "Unlock page", unlockUI.UnlockPage);
            AddButton(_builder, unlockUI.transform, "RemovePageButton", "Remove page", unlockUI.RemovePage);
            AddButton(_builder, unlockUI.transform, "UnlockAllButton", "Unlock all", unlockUI.UnlockAll);
            AddButton(_builder, unlockUI.transform, "RemoveAllButton", "Remove all", unlockUI.RemoveAll);
            AddButton(_builder, unlockUI.transform, "CloseButton", "Close", unlockUI.HideCanvas);

            // The lost schoolmates screen: a schoolmate's buttons (its template's) and the screen's buttons.
            LostSchoolmateUnlockUI schoolmateUI = _builder.Create<LostSchoolmateUnlockUI>("LostSchoolmateUnlockUI", null);
            schoolmateUI.gameObject.AddComponent<GraphicRaycaster>();
            // This template is created under the inactive [Prefabs] root, so its button labels are
            // made there too, not on the screen.
            LostSchoolmateSelectable selectableTemplate = (LostSchoolmateSelectable)SceneBuilder.Get(schoolmateUI, "p_lostSchoolmateSelectable");
            _builder.Create<TextMeshProUGUI>("Label", ((Component)SceneBuilder.Get(selectableTemplate, "m_btnRescueLostSchoolmate")).transform).text = "Rescue";
            _builder.Create<TextMeshProUGUI>("Label", ((Component)SceneBuilder.Get(selectableTemplate, "m_btnRemoveRescuedSchoolmate")).transform).text = "Remove";
            AddButton(_builder, schoolmateUI.transform, "PreviousDatabaseButton", "Previous database", schoolmateUI.PreviousDatabase);
            AddButton(_builder, schoolmateUI.transform, "NextDatabaseButton", "Next database", schoolmateUI.NextDatabase);
            AddButton(_builder, schoolmateUI.transform, "RescueAllButton", "Rescue all", schoolmateUI.RescueAllLostSchoolmates);
            AddButton(_builder, schoolmateUI.transform, "RemoveAllButton", "Remove all", schoolmateUI.RemoveAllRescuedSchoolmates);
        }

        private void RegisterUnlocksCommands()
        {
            // The hub's objects that open the screens are not in src: the unlock terminal gives the screen its labels (or
            // the one of the category named).
            m_dictCommands["unlocks"] = _ar => World(() =>
            {
                (string, string[])[] arCategories = _ar.Length < 2 ? s_arUnlockCategories : Array.FindAll(s_arUnlockCategories, _category => _category.Item1 == "Unlockables_" + _ar[1]);
                // An empty result only happens when a name was given, because the full table is
                // never empty. That is why _ar[1] can be read here. The name is matched
                // case-sensitively, so "story" does not find Story.
                if (arCategories.Length == 0)
                {
                    throw new CommandException("no unlock category " + _ar[1] + ": Story, Secrets or Relics");
                }
                // Each category becomes one AssetLabelReference whose serialized m_LabelString is
                // the category's label.
                GenericUnlockUI.Instance.SetAssetLabel(Array.ConvertAll(arCategories, _category =>
                {
                    AssetLabelReference label = new AssetLabelReference();
                    SceneBuilder.Set(label, "m_LabelString", _category.Item1);
                    return label;
                }));
                // With no listener on OnShow, the labels are set but nothing opens.
                GenericUnlockUI.OnShow?.Invoke();
            });
            // Always opens database 0. The screen gets the database only through the loader's
            // callback.
            m_dictCommands["schoolmates"] = _ar => World(() => GameDatabaseLoader.LoadDatabase(ScriptableObjectDatabaseType.MilestoneDatabase0,
                _databaseSO => LostSchoolmateUnlockUI.s_oOpenLostSchoolmateUnlockUI?.Invoke(_databaseSO)));
            // The argument given becomes the path that starts each printed line.
            m_dictCommands["colours"] = _ar => ShowColours(Find(strArg(_ar, 1)).transform, _ar[1]);
        }

        /// <summary>
        /// The texts below a transform that are drawn in another colour than white, with their colour, a line each (show
        /// leaves texts' colours out).
        /// </summary>
        private void ShowColours(Transform _t, string _strPath)
        {
            Canvas canvas = _t.GetComponent<Canvas>();
            // An inactive object or a disabled canvas ends the walk for its whole subtree, since
            // nothing under it is drawn.
            if (!_t.gameObject.activeInHierarchy || (canvas != null && !canvas.enabled))
            {
                return;
            }
            TMP_Text text = _t.GetComponent<TMP_Text>();
            // Color.Equals compares each component exactly, so a text that is nearly white, or
            // white with alpha below 1, is still printed.
            if (text != null && !text.color.Equals(Color.white))
            {
                m_writer.WriteLine(_strPath + " [text \"" + text.text + "\"; " + text.color + "]");
            }
            foreach (Transform child in _t)
            {
                // Child paths are joined with "/", e.g. "Canvas/Title".
                ShowColours(child, _strPath + "/" + child.name);
            }
        }
    }
}
