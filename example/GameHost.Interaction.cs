/*
 * Sets up the interaction HUD and registers commands that act on it. BuildInteractionUI stretches
 * the interaction canvas, gives it story bounds, a story arrow, timer colours and tutorial input
 * hints, and hands two player target indicators to the possession manager. The tutorial hints form
 * a chain: the phone hint shows first, and the interact hint shows only after the phone hint is
 * completed. The commands place interactables, switch world objects on and off, set player
 * targets, and choose the controller and keyboard layout a player uses. All of them run through
 * World, and most find objects by name under m_tWorld.
 */
using System;
using System.Collections.Generic;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.Entities;
using ELLEDEX.Entities.DataConditions;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.Interactables;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.Interaction;
using ELLEDEX.UI.Ingame.PauseMenu;
using ELLEDEX.World.Story;
using NullSave;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The interaction canvas as the scene holds it (prompts, timers, indicators, focus hints, the tutorial's input
    /// hints and the players' target indicators) and the commands of the world that reach it: interactables, targets
    /// and the controller a player uses.
    /// </summary>
    public sealed partial class GameHost
    {
        private void BuildInteractionUI(SceneBuilder _builder, Transform _tHud, EntityPossessionManager _possessionManager)
        {
            InteractionUI interactionUI = _tHud.GetComponentInChildren<InteractionUI>(true);
            FillScreen(interactionUI.RectTransform);
            RectTransform rtBounds = _builder.Create("StoryIndicatorBounds", interactionUI.transform).GetComponent<RectTransform>();
            // A fixed 1600 by 900 rectangle is stored as the viewport bounds for story indicators.
            rtBounds.sizeDelta = new Vector2(1600f, 900f);
            SceneBuilder.Set(interactionUI, "m_rtStoryIndicatorViewportBounds", rtBounds);
            InteractableUiIndicator indicatorPrefab = (InteractableUiIndicator)SceneBuilder.Get(interactionUI, "p_interactableIndicator");
            // The arrow is added to the indicator prefab, so every spawned indicator has one.
            SceneBuilder.Set(indicatorPrefab, "m_rtStoryDirectionalArrow", _builder.Create("StoryArrow", indicatorPrefab.transform).transform);
            InteractionTimerDisplay timerDisplayPrefab = (InteractionTimerDisplay)SceneBuilder.Get(interactionUI, "p_timerDisplay");
            // The interaction timer is shown in amber and the following delay in gray.
            SceneBuilder.Set(timerDisplayPrefab, "m_colorTimer", new Color(1f, 0.8f, 0f));
            SceneBuilder.Set(timerDisplayPrefab, "m_colorDelay", Color.gray);

            // The tutorial's hints: each glyph in a frame of its own, the text set by the localized string.
            TutorialInputHint tutorialInputHint = (TutorialInputHint)SceneBuilder.Get(interactionUI, "m_tutorialInputHint");
            foreach (ReIconedImageAction glyph in (ReIconedImageAction[])SceneBuilder.Get(tutorialInputHint, "m_arInputGlyphs"))
            {
                // Each glyph is moved into a new frame whose name swaps InputGlyphs for GlyphFrame
                // in the glyph's name, keeping its local layout.
                glyph.transform.SetParent(_builder.Create(glyph.name.Replace("InputGlyphs", "GlyphFrame"), tutorialInputHint.transform).transform, false);
            }
            TextMeshProUGUI txtHint = _builder.Create<TextMeshProUGUI>("Text", tutorialInputHint.transform);
            ((LocalizeStringEvent)SceneBuilder.Get(tutorialInputHint, "m_localizedString")).OnUpdateString.AddListener(_strText => txtHint.text = _strText);
            // The code reads arHints[0] and arHints[1], so the asset needs at least two data
            // objects or this throws.
            TutorialInputHintData_SO[] arHints = (TutorialInputHintData_SO[])SceneBuilder.Get(tutorialInputHint, "m_arDataObjects");
            SmartphoneOpenedCondition phoneOpened = new SmartphoneOpenedCondition();
            TutorialInputHintCompletedCondition firstHintCompleted = new TutorialInputHintCompletedCondition();
            SceneBuilder.Set(firstHintCompleted, "m_eTComparer", HasComparer.Has);
            // Met once the first hint, the phone hint, counts as completed; it is the show
            // condition of the second hint.
            SceneBuilder.Set(firstHintCompleted, "m_eTCompareValue", arHints[0]);
            ProgressionMilestoneUnlockedCondition interactionMilestone = new ProgressionMilestoneUnlockedCondition();
            SceneBuilder.Set(interactionMilestone, "m_milestoneSO", Item<ProgressionMilestoneBase_SO>("FirstInteractionMilestone"));
            // With no show condition, the phone hint shows from the start of the tutorial and
            // hides once the phone is opened.
            TutorialHint(arHints[0], "OpenPhoneHint", "Open your phone", RewiredConsts.Actions.ToggleSmartphone, null, phoneOpened);
            // The interact hint shows after the phone hint and hides when
            // FirstInteractionMilestone unlocks.
            TutorialHint(arHints[1], "InteractHint", "Hold to interact", RewiredConsts.Actions.Interact, firstHintCompleted, interactionMilestone);

            UITargetIndicator[] arTargetIndicators = new UITargetIndicator[2];
            for (int i = 0; i < arTargetIndicators.Length; i++)
            {
                arTargetIndicators[i] = _builder.Create<UITargetIndicator>("TargetIndicatorP" + (i + 1), interactionUI.transform);
                SceneBuilder.Set(arTargetIndicators[i], "m_fLerpToTargetDuration", 0.2f);
            }
            SceneBuilder.Set(_possessionManager, "m_arTargetIndicators", arTargetIndicators);
        }

        /// <summary>
        /// A tutorial input hint: shown in the tutorial when _showCondition (if any) is met, with the glyph of one
        /// action on every controller, until _hideCondition is met.
        /// </summary>
        private static void TutorialHint(TutorialInputHintData_SO _hintSO, string _strGuid, string _strText, int _iActionId, IProgressionMilestoneDataCondition _showCondition, object _hideCondition)
        {
            _hintSO.strGuid = _strGuid;
            SetText(_hintSO.InputText.LocalizedString, _strText);
            // The same one-action array is set for mouse-and-keyboard default, mouse movement and
            // joystick, so all three show the same action.
            TutorialInputHintData_SO.RewiredActionModifierPair[] arInputs = { new TutorialInputHintData_SO.RewiredActionModifierPair { m_iActionId = _iActionId } };
            foreach (string strInputs in new[] { "m_arMkDefaultInputs", "m_arMkMouseMovementInputs", "m_arJoystickInputs" })
            {
                SceneBuilder.Set(_hintSO, strInputs, arInputs);
            }
            // The hint only applies while the story is in the Tutorial state.
            SceneBuilder.Set(_hintSO, "m_eRelevantInStoryState", StoryStateHandler.StoryState.Tutorial);
            // A null show condition leaves the hint's show conditions as they were.
            if (_showCondition != null)
            {
                SceneBuilder.Set(_hintSO.ShowConditions, "m_liProgressionConditions", new List<IProgressionMilestoneDataCondition> { _showCondition });
            }
            // An entity condition goes in the entity list; anything else is cast to a progression
            // condition, and the cast throws InvalidCastException if it is neither.
            if (_hideCondition is IEntityDataCondition entityCondition)
            {
                SceneBuilder.Set(_hintSO.HideConditions, "m_liEntityConditions", new List<IEntityDataCondition> { entityCondition });
            }
            else
            {
                SceneBuilder.Set(_hintSO.HideConditions, "m_liProgressionConditions", new List<IProgressionMilestoneDataCondition> { (IProgressionMilestoneDataCondition)_hideCondition });
            }
        }

        private void RegisterInteractionCommands()
        {
            m_dictCommands["interactable"] = _ar => World(() => PlaceInteractable(_ar));
            m_dictCommands["active"] = _ar => World(() =>
            {
                // active NAME on|off: Transform.Find looks for a child or a slash-separated path
                // under the world, not for a match anywhere in the scene.
                Transform tObject = m_tWorld.Find(strArg(_ar, 1));
                if (tObject == null)
                {
                    throw new CommandException("nothing named " + _ar[1] + " in the world");
                }
                tObject.gameObject.SetActive(bOnOff(_ar, 2));
            });
            m_dictCommands["target"] = _ar => World(() =>
            {
                // target NAME|none [hard] PLAYER: the word hard shifts the player argument from
                // index 2 to index 3, so "target Imp hard 2" and "target none 1" are both valid.
                bool bHard = _ar.Length > 2 && _ar[2] == "hard";
                Entity target = strArg(_ar, 1) == "none" ? null : FindEntity(_ar[1]);
                Player(_ar, bHard ? 3 : 2).CursorController.SetTarget(target, bHard);
            });
            // controller keyboard|joystick PLAYER sets the player's last active controller type;
            // any other word throws.
            m_dictCommands["controller"] = _ar => World(() => Rewired.ReInput.players.GetPlayer(iPlayerArg(_ar, 2)).SetLastActiveController(strArg(_ar, 1) switch
            {
                "keyboard" => Rewired.ControllerType.Keyboard,
                "joystick" => Rewired.ControllerType.Joystick,
                _ => throw new CommandException("controller takes keyboard or joystick")
            }));
            // layout mouse PLAYER selects the mouse-movement layout, and any other word selects
            // the default keyboard layout.
            m_dictCommands["layout"] = _ar => World(() => RewiredControllerManager.Instance.SetActiveLayout(iPlayerArg(_ar, 2), strArg(_ar, 1) == "mouse" ? LayoutRuleSet.MK_MOUSE_MOVEMENT : LayoutRuleSet.MK_DEFAULT));
        }

        /// <summary>
        /// interactable NAME X Y Z TIMER DELAY PROMPT...: an interactable at the point, whose interaction starts a timer
        /// of TIMER seconds and then a delay of DELAY seconds (0: none), with its prompt and its indicator.
        /// </summary>
        private void PlaceInteractable(string[] _arWords)
        {
            string strName = strArg(_arWords, 1);
            Vector3 v3Position = new Vector3(fArg(_arWords, 2), fArg(_arWords, 3), fArg(_arWords, 4));
            float fTimer = fArg(_arWords, 5), fDelay = fArg(_arWords, 6);
            // The prompt is every word from index 7 on; "interactable Door 1 0 2 3 0 Open the
            // door" gives timer 3, no delay and the prompt "Open the door", and exactly seven
            // words give an empty prompt.
            string strPrompt = string.Join(" ", _arWords, 7, Math.Max(0, _arWords.Length - 7));
            // Names must be unique under the world, since the active command and others find
            // objects by name; a duplicate is refused before anything is created.
            if (m_tWorld.Find(strName) != null)
            {
                throw new CommandException("something named " + strName + " is already there");
            }
            // The finally block ensures EndLoad runs even when a Set call throws, so BeginLoad and
            // EndLoad stay paired.
            Engine.BeginLoad();
            try
            {
                Interactable interactable = m_builder.Create<Interactable>(strName, m_tWorld);
                interactable.transform.position = v3Position;
                SceneBuilder.Set(interactable, "m_strActivationPrompt", strPrompt);
                SceneBuilder.Set(interactable, "m_fInteractionTimer", fTimer);
                SceneBuilder.Set(interactable, "m_fInteractionDelay", fDelay);
                ((Sprite)SceneBuilder.Get(SceneBuilder.Get(interactable, "m_indicator"), "m_icon")).name = strName + "Icon";
            }
            finally
            {
                Engine.EndLoad();
            }
        }
    }
}
