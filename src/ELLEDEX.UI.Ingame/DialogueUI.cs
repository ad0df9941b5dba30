/*
 * Shows a speaker's dialogue sequence as paged, typewriter-animated text.
 * DialogueHandler.OnDialogueSequenceStarted hands in the sequence data; the screen walks its list
 * of dialogue flows, playing either the first-encounter or the loop dialogue of each, splits each
 * text into lines and reveals each line one character at a time. Each confirm input, or each frame
 * while s_bAutoSkipDialogues is set, completes the current line, moves to the next line, or
 * finishes the dialogue and then opens a shop, starts the next dialogue or ends the sequence.
 * Showing and hiding push and pop the DialogueOnly controller rule set and the input receiver
 * registration as a pair.
 */
using LB_Utility.Unity;
using ELLEDEX.Audio;
using ELLEDEX.DialogueSystem;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.GameSettings;
using ELLEDEX.UI.Ingame.Smartphone;
using Rewired;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static ELLEDEX.DialogueSystem.DialogueHandler;

namespace ELLEDEX.UI.Ingame
{
    public class DialogueUI : UIScreenBase
    {
        /// <summary>
        /// When true, Update feeds a confirm input each frame while visible, so dialogues advance
        /// one step per frame: complete the line, next line, and so on.
        /// </summary>
        public static bool s_bAutoSkipDialogues = false;

        [SerializeField]
        private TextMeshProUGUI m_txtSpeakerName = null;
        [SerializeField]
        private TextMeshProUGUI m_txtDialogue = null;

        [SerializeField]
        private GameObject m_goTextAnimationDoneVisual = null;

        /// <summary>
        /// Rewired action id checked in bHandleUiInput to advance the dialogue.
        /// </summary>
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
        private int m_iNextDialogueLineAction = -1;

        private DialogueSequenceData m_dialogueSequenceData = null;
        private Dialogue_SO m_activeDialogueSO = null;
        private DialogueText m_dialogueText = null;

        /// <summary>
        /// Reused buffer refilled by DialogueLineUtility; only the first m_iDialogueLines entries
        /// belong to the current text.
        /// </summary>
        private List<string> m_liDialogueLines = new List<string>();
        private int m_iDialogueLines = 0;
        private string m_strActiveDialogueText = string.Empty;

        /// <summary>
        /// Index into m_liDialogueFlows; reset to 0 for each sequence, and a value at or past the
        /// count ends the sequence.
        /// </summary>
        private int m_iActiveDialogueFlow = 0;
        /// <summary>
        /// Selects FirstEncounterDialogueSO over LoopDialogueSO for the active flow; cleared when a
        /// flow continues with its loop dialogue.
        /// </summary>
        private bool m_bIsFirstEncounterDialogue = false;

        private int m_iActiveDialogueLine = 0;
        private int m_iDialogueLineCharacterCount = 0;
        /// <summary>
        /// True while characters are still being revealed; a confirm input in this state completes
        /// the line instead of advancing.
        /// </summary>
        private bool m_bAnimateText = false;
        private int m_iCurrentVisibleCharacters = 0;
        /// <summary>
        /// Time carried toward the next character reveal.
        /// </summary>
        private float m_fShowCharacterTime = 0f;
        /// <summary>
        /// Set when the configured character interval is zero or negative.
        /// </summary>
        private bool m_bShowTextInstantly = false;

        /// <summary>
        /// Refilled with the speaker's DialogueShopOpener components at each sequence start.
        /// </summary>
        private List<DialogueShopOpener> m_liDialogueShopOpeners = new List<DialogueShopOpener>();

        /// <summary>
        /// True between OnShowInternal and OnHideInternal.
        /// </summary>
        public static bool s_bUIActive { get; private set; } = false;

        protected override void Awake()
        {
            base.Awake();

            m_goTextAnimationDoneVisual.SetActive(false);

            DialogueHandler.OnDialogueSequenceStarted += OnDialogueSequenceStarted;
            DialogueScrollSpeedSettingPreset.OnDialogueScrollSpeedChanged += OnDialogueScrollSpeedChanged;
            // Applies the current scroll speed now, so m_bShowTextInstantly is correct before any
            // change event.
            OnDialogueScrollSpeedChanged(DialogueScrollSpeedSettingPreset.fShowNextCharacterInterval);

            m_liDialogueLines = new List<string>(8);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The handler and setting events are static, so unsubscribing keeps them from holding
            // this destroyed screen.
            DialogueScrollSpeedSettingPreset.OnDialogueScrollSpeedChanged -= OnDialogueScrollSpeedChanged;
            DialogueHandler.OnDialogueSequenceStarted -= OnDialogueSequenceStarted;
            DialogueHandler.ClearStatics();
        }

        protected override void Update()
        {
            if (m_bAnimateText)
            {
                HandleTextAnimation();
            }

            if (bVisible && s_bAutoSkipDialogues)
            {
                OnTextInputGiven();
            }
        }

        public override bool bHandleUiInput(Player _reUiPlayer)
        {
            // While paused, confirm input is ignored; the method returns false in every case.
            if (GameState.GameStateManager.bGamePaused)
            {
                return false;
            }

            if (_reUiPlayer.GetButtonDown(m_iNextDialogueLineAction))
            {
                OnTextInputGiven();
            }

            return false;
        }

        private void OnTextInputGiven()
        {
            // Input is dropped while the loading screen is visible.
            if (LoadingScreenSystem.LoadingScreen.bLoadingScreenVisible)
            {
                return;
            }

            // Three cases: a line still animating is completed; otherwise, e.g. with 3 lines,
            // indices 0 and 1 advance and index 2 finishes the dialogue.
            if (m_bAnimateText)
            {
                FinishTextAnimation();
            }
            else if (m_iActiveDialogueLine < m_iDialogueLines - 1)
            {
                // Show next dialogue line
                ShowNextDialogueLine();
            }
            else
            {
                // Finish Dialogue
                FinishActiveDialogue();

                //  First check if some shop opener components need to be handled.
                // If this is the case, don't finish the entire sequence/conversation.
                if (bTryOpenShop())
                {
                    // The shop takes over, so the sequence ends without stopping the camera
                    // presentation.
                    FinishDialogueSequence(false);
                }
                else if (!bTryStartNextDialogueInSequence())
                {
                    FinishDialogueSequence();
                }
            }
        }

        private void OnDialogueSequenceStarted(DialogueSequenceData _dialogueSequenceData)
        {
            m_dialogueSequenceData = _dialogueSequenceData;
            // GetComponents with a list refills m_liDialogueShopOpeners from the speaker.
            m_dialogueSequenceData.m_dialogueSpeaker.GetComponents<DialogueShopOpener>(m_liDialogueShopOpeners);
            m_txtSpeakerName.text = m_dialogueSequenceData.m_dialogueSpeaker?.strSpeakerName;
            m_iActiveDialogueFlow = 0;
            m_bIsFirstEncounterDialogue = _dialogueSequenceData.m_bIsFirstEncounter;

            // A sequence without any flow is closed right away, and the handler is told it
            // finished.
            if (!bTryStartActiveDialogue())
            {
                DialogueHandler.FinishDialogueSequence(m_dialogueSequenceData.m_dialogueSpeaker);
                m_dialogueSequenceData = null;
            }
        }

        private bool bTryOpenShop()
        {
            if (m_liDialogueShopOpeners == null
                || m_liDialogueShopOpeners.Count == 0
                || m_activeDialogueSO == null)
            {
                return false;
            }

            for (int i = 0; i < m_liDialogueShopOpeners.Count; ++i)
            {
                DialogueShopOpener dialogueShopOpener = m_liDialogueShopOpeners[i];

                if (dialogueShopOpener == null)
                {
                    continue;
                }

                // The first opener that triggers wins and advances the flow index; null entries
                // are skipped.
                bool bShopOpenerTriggered = dialogueShopOpener.bTryOpenShopAfterDialogue(m_activeDialogueSO, m_dialogueSequenceData.m_goInteractor);

                if (bShopOpenerTriggered)
                {
                    ++m_iActiveDialogueFlow;
                    return true;
                }
            }

            return false;
        }

        private bool bTryStartNextDialogueInSequence()
        {
            DialogueFlow activeFlow = m_dialogueSequenceData.m_liDialogueFlows[m_iActiveDialogueFlow];

            // Example with flows A and B on a first encounter, A continuing with its loop
            // dialogue: A first-encounter, then A loop on the same index, then B loop since the
            // flag is now off, then index 2 ends the sequence. Without continuation it runs A
            // first-encounter, then B first-encounter.
            if (m_bIsFirstEncounterDialogue)
            {
                if (activeFlow.LoopDialogueSO != null && activeFlow.bContinueWithLoopDialogue)
                {
                    m_bIsFirstEncounterDialogue = false;
                }
                else
                {
                    ++m_iActiveDialogueFlow;
                }
            }
            else
            {
                ++m_iActiveDialogueFlow;
            }

            return bTryStartActiveDialogue();
        }

        private void FinishActiveDialogue()
        {
            DialogueFlow activeFlow = m_dialogueSequenceData.m_liDialogueFlows[m_iActiveDialogueFlow];
            // Reports the dialogue just shown; must run before bTryStartNextDialogueInSequence
            // changes the flag or index, or another dialogue would be reported.
            DialogueHandler.FinishDialogue(m_bIsFirstEncounterDialogue ? activeFlow.FirstEncounterDialogueSO : activeFlow.LoopDialogueSO, m_dialogueSequenceData.m_dialogueSpeaker, m_bIsFirstEncounterDialogue);
        }

        private bool bTryStartActiveDialogue()
        {
            // False when flows are null, empty, or the index has passed the end.
            if (!bHasActiveDialogueFlow())
            {
                return false;
            }

            DialogueFlow activeFlow = m_dialogueSequenceData.m_liDialogueFlows[m_iActiveDialogueFlow];
            StartDialogue(m_bIsFirstEncounterDialogue ? activeFlow.FirstEncounterDialogueSO : activeFlow.LoopDialogueSO);

            return true;
        }

        private bool bHasActiveDialogueFlow()
        {
            return m_dialogueSequenceData.m_liDialogueFlows != null
                    && m_dialogueSequenceData.m_liDialogueFlows.Count > 0
                    && m_iActiveDialogueFlow < m_dialogueSequenceData.m_liDialogueFlows.Count;
        }

        private void StartDialogue(Dialogue_SO _dialogueSO)
        {
            // Detaches the previous dialogue's localized string so only the new text can rebuild
            // the lines.
            if (m_dialogueText != null && m_dialogueText.Text.bHasLocalizedText())
            {
                m_dialogueText.Text.LocalizedString.StringChanged -= OnDialogueLineStringChanged;
            }

            // A flow without dialogue or text closes the whole sequence and hides;
            // bTryStartActiveDialogue still returns true to its caller.
            if (_dialogueSO == null || _dialogueSO.DialogueText == null)
            {
                DialogueHandler.FinishDialogueSequence(m_dialogueSequenceData.m_dialogueSpeaker);
                m_dialogueSequenceData = null;
                Hide();
                return;
            }

            DebugHelper.Log($"Show Dialogue {_dialogueSO.name}.", LogPrefix.Dialogue);

            m_activeDialogueSO = _dialogueSO;
            m_txtDialogue.fontStyle = _dialogueSO.eFontStyles;
            m_dialogueText = _dialogueSO.DialogueText;

            // Localized text fills the lines through OnDialogueLineStringChanged when the string
            // reports its value; plain text is split immediately.
            if (m_dialogueText.Text.bHasLocalizedText())
            {
                m_dialogueText.Text.LocalizedString.StringChanged += OnDialogueLineStringChanged;
            }
            else
            {
                OnDialogueLineStringChanged(m_dialogueText.Text.strText);
            }

            Show();
        }

        /// <summary>
        /// Set to false for dialogue flow related cutscenes.
        /// </summary>
        /// <param name="_bStopCameraPresentation"></param>
        private void FinishDialogueSequence(bool _bStopCameraPresentation = true)
        {
            m_iDialogueLines = 0;
            m_activeDialogueSO = null;

            if (m_dialogueText.Text.bHasLocalizedText())
            {
                m_dialogueText.Text.LocalizedString.StringChanged -= OnDialogueLineStringChanged;
            }

            m_dialogueText = null;

            Hide();

            // Captured before CleanUp nulls m_dialogueSequenceData, for the handler call that may
            // run later from the timeline callback.
            DialogueSpeaker dialogueSpeaker = m_dialogueSequenceData.m_dialogueSpeaker;

            void CleanUp()
            {
                m_dialogueSequenceData = null;

                DialogueHandler.FinishDialogueSequence(dialogueSpeaker, _bStopCameraPresentation);
            }
            
            GameEventTimeline dialogueFinishedTimeline = m_dialogueSequenceData.m_finishDialogueTimeline;
            
            if (dialogueFinishedTimeline != null)
            {
                // While the finish timeline plays, all players get this rule set, popped in the
                // completion callback; m_dialogueSequenceData stays set until then.
                EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.FullPlayerControlExcludeCameraRotation, false, false);

                dialogueFinishedTimeline.StartPlayback(m_dialogueSequenceData.m_goInteractor, null, () =>
                {
                    EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.FullPlayerControlExcludeCameraRotation);
                    CleanUp();
                });

                return;
            }
            
            CleanUp();
        }

        protected override void OnShowInternal()
        {
            // Each push and registration here is undone one for one in OnHideInternal, so Show and
            // Hide must stay paired.
            s_bUIActive = true;
            UIManager.Instance.AddActiveInputReceiver(this);
            PlayerMousePointer.Instance.SetLockState(PlayerMouseLockState.Visible);
            EntityPossessionManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.DialogueOnly, false);
            SmartphoneUI.bOnlyHandleDismissInfoPopupInput = true;
        }

        protected override void OnHideInternal()
        {
            s_bUIActive = false;
            UIManager.Instance.RemoveActiveInputReceiver(this);
            PlayerMousePointer.Instance.SetLockState(PlayerMouseLockState.Auto);
            EntityPossessionManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.DialogueOnly);
            SmartphoneUI.bOnlyHandleDismissInfoPopupInput = false;
        }

        private void ShowNextDialogueLine()
        {
            SetActiveDialogueLine(m_iActiveDialogueLine + 1);
            ShowActiveDialogueLine();
        }

        private void SetActiveDialogueLine(int _iActiveDialogueLine)
        {
            m_iActiveDialogueLine = _iActiveDialogueLine;
            m_strActiveDialogueText = m_liDialogueLines[m_iActiveDialogueLine];
        }

        private void ShowActiveDialogueLine()
        {
            ResetTextAnimation();
            m_txtDialogue.text = m_strActiveDialogueText;
            StartTextAnimation();
        }

        private void OnDialogueLineStringChanged(string _strText)
        {
            m_iDialogueLines = DialogueLineUtility.iCreateDialogueLinesFromTextNonAlloc(_strText, 140, m_liDialogueLines);
            SetActiveDialogueLine(0);
            ShowActiveDialogueLine();
        }

        private void ResetTextAnimation()
        {
            m_goTextAnimationDoneVisual.SetActive(false);
            // maxVisibleCharacters hides characters without changing the text, so the full line is
            // laid out from the start.
            m_txtDialogue.maxVisibleCharacters = 0;
            m_fShowCharacterTime = 0f;
            m_iCurrentVisibleCharacters = 0;
        }

        private void StartTextAnimation()
        {
            m_iDialogueLineCharacterCount = m_strActiveDialogueText.Length;
            m_fShowCharacterTime = 0f;

            // Instant mode reveals the whole line; otherwise the first character appears at once
            // and the rest follow in Update.
            if (m_bShowTextInstantly)
            {
                FinishTextAnimation();
            }
            else
            {
                ShowNextDialogueLineCharacter();
                m_bAnimateText = true;
            }
        }

        private void HandleTextAnimation()
        {
            m_fShowCharacterTime += Time.deltaTime;

            // At most one character per frame, with excess time carried over. Example: interval
            // 0.05 and 0.02 s frames reach 0.06 on the third frame, reveal one character and keep
            // 0.01.
            if (m_fShowCharacterTime >= DialogueScrollSpeedSettingPreset.fShowNextCharacterInterval)
            {
                m_fShowCharacterTime -= DialogueScrollSpeedSettingPreset.fShowNextCharacterInterval;
                ShowNextDialogueLineCharacter();

                if (m_iCurrentVisibleCharacters >= m_iDialogueLineCharacterCount)
                {
                    OnTextAnimationFinished();
                }
            }
        }

        private void ShowNextDialogueLineCharacter()
        {
            m_iCurrentVisibleCharacters += 1;

            m_txtDialogue.maxVisibleCharacters = m_iCurrentVisibleCharacters;

            // One sound per revealed character; FinishTextAnimation reveals the rest without
            // sounds.
            UIAudio.PlayOneShot(IngameUIAudioConstants.SfxShowDialogueLetter);
        }

        private void FinishTextAnimation()
        {
            m_txtDialogue.maxVisibleCharacters = m_iDialogueLineCharacterCount;
            OnTextAnimationFinished();
        }

        private void OnTextAnimationFinished()
        {
            m_bAnimateText = false;
            m_goTextAnimationDoneVisual.SetActive(true);
        }

        private void OnDialogueScrollSpeedChanged(float _fNextCharacterInterval)
        {
            // A zero or negative interval switches to instant text.
            m_bShowTextInstantly = _fNextCharacterInterval <= 0f;
        }
    }
}
