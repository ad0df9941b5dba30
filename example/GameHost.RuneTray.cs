/*
 * Builds the hub's rune tray with its 36 rune slots, four seed slots and buttons, then a camera
 * rig and an inactive character selection. BuildPlayerManaUI must run first, because the rig looks
 * up the "Main Camera" object made there. The commands open the tray, generate a dungeon from the
 * saved seed, spawn player 1's character and show the selection, and print an entity's heading.
 */
using System;
using System.Globalization;
using ELLEDEX.CameraSystem.Ingame;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.CharacterSelection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace Example
{
    /// <summary>
    /// The hub's rune tray (the seed of the next run, laid out of runes) and its character selection as the scene
    /// holds them, and the commands that stand for the hub's objects that open them and start the run.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The characters of the runes, one a slot of the tray.
        /// </summary>
        private const string c_strRunes = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// The size is set to zero before the tray is created, and the array is then replaced with
        /// a single Frame image.
        /// </summary>
        private void BuildRuneTray(SceneBuilder _builder)
        {
            _builder.SetCollectionSize(typeof(RuneTrayUI), "m_arUnsavedChangesGraphics", 0);
            RuneTrayUI runeTrayUI = _builder.Create<RuneTrayUI>("RuneTrayUI", null);
            runeTrayUI.gameObject.AddComponent<GraphicRaycaster>();
            SceneBuilder.Set(runeTrayUI, "m_arUnsavedChangesGraphics", new Graphic[] { _builder.Create<Image>("Frame", runeTrayUI.transform) });
            ((TextMeshProUGUI)SceneBuilder.Get(runeTrayUI, "m_txtUnsavedChanges")).text = "Unsaved changes";
            // The runes, each a slot to drag from; the seed's four slots, which take a rune dropped on them.
            Transform tRunes = _builder.Create("Runes", runeTrayUI.transform).transform;
            // There is one slot per character, 26 letters and 10 digits (36 in all). Each slot's
            // object is named by its character, such as "A" or "7".
            RuneTrayRuneSlot[] arRuneSlots = new RuneTrayRuneSlot[c_strRunes.Length];
            for (int i = 0; i < arRuneSlots.Length; i++)
            {
                arRuneSlots[i] = _builder.Create<RuneTrayRuneSlot>(c_strRunes[i].ToString(), tRunes);
                SceneBuilder.Set(arRuneSlots[i], "m_traySeedChar", c_strRunes[i]);
                SceneBuilder.Set(arRuneSlots[i], "m_bCanStartDragDrop", true);
                // Each rune's icon sprite is named after its character, such as "RuneAIcon".
                arRuneSlots[i].ImgRuneIcon.sprite = new Sprite { name = "Rune" + c_strRunes[i] + "Icon" };
                arRuneSlots[i].gameObject.AddComponent<Selectable>();
            }
            Transform tSeed = _builder.Create("Seed", runeTrayUI.transform).transform;
            // The seed has four slots. Each can be dragged from and dropped on, and shows grey
            // when inactive and white when active.
            RuneTraySeedSlot[] arSeedSlots = new RuneTraySeedSlot[4];
            for (int i = 0; i < arSeedSlots.Length; i++)
            {
                arSeedSlots[i] = _builder.Create<RuneTraySeedSlot>("Slot" + (i + 1), tSeed);
                SceneBuilder.Set(arSeedSlots[i], "m_bCanStartDragDrop", true);
                SceneBuilder.Set(arSeedSlots[i], "m_bCanDropObject", true);
                SceneBuilder.Set(arSeedSlots[i], "m_inactiveColor", Color.gray);
                SceneBuilder.Set(arSeedSlots[i], "m_activeColor", Color.white);
                arSeedSlots[i].gameObject.AddComponent<Selectable>();
            }
            // The tray takes both slot arrays: the runes to drag and the seed slots to fill.
            SceneBuilder.Set(runeTrayUI, "m_arRuneTraySlots", arRuneSlots);
            SceneBuilder.Set(runeTrayUI, "m_arSeedRuneTrays", arSeedSlots);
            // The buttons, wired to the tray's methods.
            AddButton(_builder, ((UIButton)SceneBuilder.Get(runeTrayUI, "m_saveSeedButtonValidSeed")).gameObject, "Save seed", runeTrayUI.SaveSeed);
            // Both save buttons call SaveSeed.
            AddButton(_builder, ((UIButton)SceneBuilder.Get(runeTrayUI, "m_saveSeedButtonInvalidSeed")).gameObject, "Save seed (four runes)", runeTrayUI.SaveSeed);
            AddButton(_builder, ((UIButton)SceneBuilder.Get(runeTrayUI, "m_leaveButton")).gameObject, "Leave without saving", runeTrayUI.LeaveWithoutSaving);
            AddButton(_builder, ((UIButton)SceneBuilder.Get(runeTrayUI, "m_leaveNoUnsavedChangesButton")).gameObject, "Leave", runeTrayUI.Hide);
            // This AddButton overload creates a button named "ClearButton" under the tray, wired
            // to ClearTray.
            AddButton(_builder, runeTrayUI.transform, "ClearButton", "Clear", runeTrayUI.ClearTray);

            // The camera's rig with the main camera, which the character selection turns the character to; the selection
            // waits in the hub until a new game's character is there.
            CameraController cameraController = _builder.Create<CameraController>("CameraRig", null);
            // The rig is placed where BuildPlayerManaUI put the main camera, at (0, 10, -10).
            cameraController.transform.position = new Vector3(0f, 10f, -10f);
            // Find looks up the camera by name, so it throws or fails if BuildPlayerManaUI has not
            // run yet.
            SceneBuilder.Set(cameraController, "m_camera", Find("Main Camera").GetComponent<Camera>());
            CharacterSelectionUI characterSelectionUI = _builder.Create<CharacterSelectionUI>("CharacterSelection", null);
            // The selection stays inactive until the character command activates it.
            characterSelectionUI.gameObject.SetActive(false);
            SceneBuilder.Set(characterSelectionUI, "m_fRotationSpeed", 90f);
            SceneBuilder.Set(characterSelectionUI, "m_iToggleGenderInput", RewiredConsts.Actions.ToggleCharacterGender);
            SceneBuilder.Set(characterSelectionUI, "m_iRotateCharacterInput", RewiredConsts.Actions.RotateCharacter);
            SceneBuilder.Set(characterSelectionUI, "m_iConfirmSelectionInput", RewiredConsts.Actions.ConfirmSelection);
            Transform tMenu = ((GameObject)SceneBuilder.Get(characterSelectionUI, "m_goMenu")).transform;
            ((Image)SceneBuilder.Get(characterSelectionUI, "m_imgConfirmHoldProgress")).transform.SetParent(tMenu, false);
            _builder.Create<TextMeshProUGUI>("Hint", tMenu).text = "Turn, change the body type, hold to confirm";
        }

        private void RegisterRuneTrayCommands()
        {
            m_dictCommands["runetray"] = _ar => World(OpenDungeonCustomizationGameEvent.TriggerEvent);
            m_dictCommands["portal"] = _ar => World(() =>
            {
                string strSeed = ProgressionSaveData.GetRuneTraySeed();
                // An empty saved seed is refused before generation is attempted.
                if (strSeed.Length == 0)
                {
                    throw new CommandException("no seed saved in the rune tray: start a run with seed SEED");
                }
                DungeonGenerationManager.GenerateDungeon(strSeed);
            });
            m_dictCommands["character"] = _ar => World(() =>
            {
                GameObject goSelection = Find("CharacterSelection");
                // The command is refused while the selection is already showing or while any
                // active player entity exists.
                if (goSelection.activeSelf || EntityManager.Instance.liActivePlayerEntities.Count > 0)
                {
                    throw new CommandException("player 1 has a character already");
                }
                // The entity named at index 1 is spawned using the numbers at indexes 2 and 3 and
                // a fourth value of 0. It is registered as an active player entity, and only then
                // is the selection shown.
                EntityManager.Instance.AddActivePlayerEntity(Spawn(strArg(_ar, 1), fArg(_ar, 2), fArg(_ar, 3), 0f));
                goSelection.SetActive(true);
            });
            m_dictCommands["facing"] = _ar =>
            {
                Vector3 v3Forward = FindEntity(strArg(_ar, 1)).transform.forward;
                // Atan2(x, z) gives the heading from +z toward +x. Adding 360 and taking the
                // remainder maps it into 0 to 360. For example, forward (1, 0, 0) gives 90, and
                // (-1, 0, 0) gives -90 + 360 = 270.
                double dDegrees = (Math.Atan2(v3Forward.x, v3Forward.z) * 180.0 / Math.PI + 360.0) % 360.0;
                m_writer.WriteLine(_ar[1] + " faces " + dDegrees.ToString("0", CultureInfo.InvariantCulture) + " degrees (0: away from the camera)");
            };
        }
    }
}
