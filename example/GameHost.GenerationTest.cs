/*
 * Builds the dungeon generation test tool as a scene object that holds a generator and a test UI,
 * with its fields, to-do texts and buttons wired by method name. A scene reference points at that
 * object so the generationtest command can load it. The file dialog answers with s_strPickedPath,
 * which starts as the GenerationCaches folder and is then set by the pick command. Registering the
 * commands also puts the stub programs folder at the front of this process's PATH, so programs the
 * tool starts are looked up there first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ELLEDEX.DropFramework;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.EntityAbilities;
using ELLEDEX.InputUtils;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.Dungeon;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The dungeon generation test tool's scene as its scene file holds it (the tool with its floors, spells, fields and
    /// buttons, and the dungeon generator), loaded next to the core scene; the folder its dialogs answer, the system's
    /// programs it runs (stubs/Programs on the PATH), and the commands that load it, type into its fields, pick a file
    /// in its dialogs and change a cache file on disk.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The spells given to the tool's player spell container, loaded in this order.
        /// </summary>
        private static readonly string[] s_arTestSpells = { "Fireball", "Magic Missile", "Telekinesis" };

        /// <summary>
        /// Stays null until BuildGenerationTest runs, so generationtest only works after the build.
        /// </summary>
        private AssetReferenceSceneAsset m_generationTestSceneRef = null;

        private void BuildGenerationTest(SceneBuilder _builder)
        {
            _builder.Add(Find("[Managers]"), typeof(DropManager));
            // The folder the file dialog answers with until the pick command sets a file.
            StandaloneFileBrowser.s_strPickedPath = Path.Combine(Application.persistentDataPath, "GenerationCaches");

            GameObject goScene = _builder.Create("GenerationTest", Find("[Prefabs]").transform);
            _builder.Create<DungeonGenerationManager>("Generator", goScene.transform);
            DungeonGenerationTestUI testUI = _builder.Create<DungeonGenerationTestUI>("TestUI", goScene.transform);
            testUI.gameObject.AddComponent<GraphicRaycaster>();
            m_generationTestSceneRef = new AssetReferenceSceneAsset();
            // The reference's asset is this scene object, not a scene file.
            SceneBuilder.Set(m_generationTestSceneRef, "m_Asset", goScene);

            SceneBuilder.Set(SceneBuilder.Get(testUI, "m_floorDataCollectionReference"), "m_Asset", m_floorDataCollection);
            SceneBuilder.Set(SceneBuilder.Get(testUI, "m_playerSpellContainer"), "m_liAbilities", s_arTestSpells.Select(Item<SpellAbility>).ToList());
            foreach ((string strField, string strName) in new[] { ("m_spellTransformAnchor", "Spells"), ("m_floorSelectionAnchor", "Floors"), ("m_selectedFloorAnchors", "SelectedFloors") })
            {
                // Each anchor is a new child of the test UI, and its RectTransform is stored in
                // the named field.
                SceneBuilder.Set(testUI, strField, _builder.Create(strName, testUI.transform).GetComponent<RectTransform>());
            }

            // What is still to do, under its parent; the progress and the read-me show when asked for.
            GameObject goToDo = (GameObject)SceneBuilder.Get(testUI, "m_txtToDoParent");
            foreach ((string strField, string strText) in new[] { ("m_txtSelectSpells", "Select spells"), ("m_txtSelectFloors", "Select floors"),
                ("m_txtEnterGenAmount", "Enter the number of iterations"), ("m_txtEnterSeed", "Enter a seed") })
            {
                GameObject goText = (GameObject)SceneBuilder.Get(testUI, strField);
                // Moves each prompt under the to-do parent and keeps its local layout, then gives
                // it a text component with its prompt.
                goText.transform.SetParent(goToDo.transform, false);
                ((TextMeshProUGUI)_builder.Add(goText, typeof(TextMeshProUGUI))).text = strText;
            }
            ((Image)SceneBuilder.Get(testUI, "m_imgInProgress")).gameObject.SetActive(false);
            ((GameObject)SceneBuilder.Get(testUI, "m_goReadMe")).SetActive(false);

            // The fields and buttons, their calls wired in the scene file; a floor's + and - buttons in its prefab.
            foreach ((string strName, TMP_InputField.ContentType eContentType, string strMethod) in new[]
            {
                ("Iterations", TMP_InputField.ContentType.IntegerNumber, nameof(DungeonGenerationTestUI.SetGenerationTargetAmount)),
                ("Seed", TMP_InputField.ContentType.Standard, nameof(DungeonGenerationTestUI.SetGenerationSeed)),
            })
            {
                // Iterations accepts only integer input; both fields hand their text to the named
                // method when editing ends.
                TMP_InputField inputField = _builder.Create<TMP_InputField>(strName, testUI.transform);
                SceneBuilder.Set(inputField, "m_ContentType", eContentType);
                SceneBuilder.Set(inputField, "m_TextComponent", _builder.Create<TextMeshProUGUI>("Text", inputField.transform));
                WireCall(SceneBuilder.Get(inputField, "m_OnEndEdit"), testUI, strMethod);
            }
            foreach ((string strName, string strLabel) in new[] { ("SelectAllFloors", "All floors"), ("SetFileLocation", "Choose folder"),
                ("OpenFileLocation", "Open folder"), ("SelectDiffFileOne", "First file"), ("SelectDiffFileTwo", "Second file"), ("StartManualDiff", "Diff") })
            {
                // Each object's name is also the method its click calls, so every name in this
                // list must be a method of DungeonGenerationTestUI.
                AddSceneButton(_builder, _builder.Create(strName, testUI.transform), strLabel, testUI, strName);
            }
            AddSceneButton(_builder, ((UIButton)SceneBuilder.Get(testUI, "m_btnStartTestProcess")).gameObject, "Start test", testUI, nameof(DungeonGenerationTestUI.StartTestProcess));
            DungeonGenerationTestFloorSelection floorSelection = (DungeonGenerationTestFloorSelection)SceneBuilder.Get(testUI, "p_floorSelectionElement");
            // These buttons sit inside the floor selection prefab, so every spawned floor entry
            // gets its own + and - buttons.
            AddSceneButton(_builder, _builder.Create("Add", floorSelection.transform), "+", floorSelection, nameof(DungeonGenerationTestFloorSelection.AddFloor));
            AddSceneButton(_builder, _builder.Create("Remove", floorSelection.transform), "-", floorSelection, nameof(DungeonGenerationTestFloorSelection.RemoveFloor));
        }

        /// <summary>
        /// A button with a label whose click calls _strMethod of _target, as the scene file wires it.
        /// </summary>
        private static void AddSceneButton(SceneBuilder _builder, GameObject _goButton, string _strLabel, UnityEngine.Object _target, string _strMethod)
        {
            // Adds a Button to the object, wires its click, then adds a child Label with the text.
            WireCall(((Button)_builder.Add(_goButton, typeof(Button))).onClick, _target, _strMethod);
            _builder.Create<TextMeshProUGUI>("Label", _goButton.transform).text = _strLabel;
        }

        /// <summary>
        /// Builds one persistent call, which UnityEvent resolves on _target by method name when it
        /// is invoked, and replaces the event's whole persistent call list with it.
        /// </summary>
        private static void WireCall(object _event, UnityEngine.Object _target, string _strMethod)
        {
            PersistentCall call = new PersistentCall();
            SceneBuilder.Set(call, "m_Target", _target);
            SceneBuilder.Set(call, "m_MethodName", _strMethod);
            SceneBuilder.Set(_event, "m_PersistentCalls", new List<PersistentCall> { call });
        }

        /// <summary>
        /// The newest file of the name in the save folder (e.g. a cache of the last generation test).
        /// </summary>
        private static string strNewestFile(string _strFileName)
        {
            // Searches every subfolder; a missing save folder counts as no files. The name can
            // also be a search pattern.
            string[] arFiles = Directory.Exists(Application.persistentDataPath) ? Directory.GetFiles(Application.persistentDataPath, _strFileName, SearchOption.AllDirectories) : new string[0];
            // Sorts oldest to newest by last write time and takes the last file; an empty result
            // throws a CommandException.
            return arFiles.OrderBy(File.GetLastWriteTimeUtc).LastOrDefault() ?? throw new CommandException("no " + _strFileName + " in the save folder");
        }

        /// <summary>
        /// The default argument is filled with this source file's path at compile time, so the
        /// folder is stubs/Programs beside the folder that holds this file.
        /// </summary>
        private static string strProgramsFolder([CallerFilePath] string _strHostFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_strHostFile), "..", "stubs", "Programs"));
        }

        private void RegisterGenerationTestCommands()
        {
            string strPath = Environment.GetEnvironmentVariable("PATH") ?? "";
            // Prepends only if PATH does not already start with the folder, so registering again
            // does not stack copies; this changes the PATH of this process and of any process it
            // starts.
            if (!strPath.StartsWith(strProgramsFolder()))
            {
                Environment.SetEnvironmentVariable("PATH", strProgramsFolder() + Path.PathSeparator + strPath);
            }
            // generationtest loads the scene through the reference built above.
            m_dictCommands["generationtest"] = _ar => World(() => UnitySceneManager.LoadScene(m_generationTestSceneRef, null));
            // pick NAME makes the file dialog answer with the newest matching file in the save
            // folder.
            m_dictCommands["pick"] = _ar => StandaloneFileBrowser.s_strPickedPath = strNewestFile(strArg(_ar, 1));
            // editcache N WORDS... appends the remaining words, joined by spaces, as one line;
            // "editcache 3 a b" adds the line "a b" to the newest DungeonGenerationData_3.txt. It
            // runs directly, not through World.
            m_dictCommands["editcache"] = _ar => File.AppendAllLines(strNewestFile("DungeonGenerationData_" + iArg(_ar, 1) + ".txt"), new[] { string.Join(" ", _ar.Skip(2)) });
        }
    }
}
