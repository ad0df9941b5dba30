using System;
using System.Collections.Generic;
using ELLEDEX.Audio;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Ingame.Smartphone;
using LB_Utility.Singletons;
using Rewired;
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// Hands the UI player's input to the active input receivers each frame, the one added last first, until one uses
    /// it, then to the smartphones that are not shown (they open on their own input, and hand it to their open app,
    /// which gets its input only through its phone); runs the hold inputs that the UI starts; shows the mouse pointer
    /// while anything depends on it; plays the UI's common sounds and places the smart tooltip.
    /// </summary>
    public class UIManager : MonoBehaviourSingleton<UIManager>
    {
        private readonly List<IUiInputReceiver> m_liActiveInputReceivers = new List<IUiInputReceiver>();
        private readonly HashSet<object> m_hashPlayerMouseDependencies = new HashSet<object>();
        private readonly List<SmartphoneUI> m_liSmartphones = new List<SmartphoneUI>();

        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUISubmitAction = RewiredConsts.Actions.UISubmit;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUICancelAction = RewiredConsts.Actions.UICancel;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUISwitchLeftPrimaryAction = RewiredConsts.Actions.UISwitchLeftPrimary;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUISwitchRightPrimaryAction = RewiredConsts.Actions.UISwitchRightPrimary;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUISwitchLeftSecondaryAction = RewiredConsts.Actions.UISwitchLeftSecondary;
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iUISwitchRightSecondaryAction = RewiredConsts.Actions.UISwitchRightSecondary;

        [SerializeField] private AudioClipData m_sfxButtonPress = null;
        [SerializeField] private AudioClipData m_sfxSelectableHover = null;
        [SerializeField] private AudioClipData m_sfxSwitchPage = null;
        [SerializeField] private AudioClipData m_sfxButtonHold = null;
        [SerializeField] private AudioSource m_audioSourceButtonHold = null;

        private Player m_reUiPlayer = null;

        private UIInputHintDataSO m_externalHoldInput = null;
        private Action<float> m_onExternalHoldProgress = null;
        private Action m_onExternalHoldCompleted = null;
        private Action m_onExternalHoldCanceled = null;
        private Func<bool> m_bCanContinueExternalHold = null;
        private float m_fExternalHoldTime = 0f;

        public int iUISubmitAction
        {
            get { return m_iUISubmitAction; }
        }

        private void Awake()
        {
            CreateInstance();
            // The UI input is always read from Rewired player 0.
            m_reUiPlayer = ReInput.players.GetPlayer(0);
            // Hidden until a mouse dependency asks for it.
            Cursor.visible = false;
            // Each smartphone adds itself as it initializes. One that is destroyed later compares
            // equal to null, hence the null check in Update.
            SmartphoneUI.OnSmartphoneUIInitialized += m_liSmartphones.Add;
        }

        private void Update()
        {
            // Runs before the receivers, so a receiver that uses the input does not stop an
            // external hold.
            UpdateExternalHoldInput();
            // A copy, because a receiver may add or remove receivers while it handles input. The
            // Contains check on the live list skips those removed earlier in this frame.
            List<IUiInputReceiver> liReceivers = new List<IUiInputReceiver>(m_liActiveInputReceivers);
            // Last to first, so the receiver added last gets the input first.
            for (int i = liReceivers.Count - 1; i >= 0; i--)
            {
                // App screens are skipped; they get input only through their phone.
                if (m_liActiveInputReceivers.Contains(liReceivers[i]) && !(liReceivers[i] is SmartphoneAppScreen) && liReceivers[i].bHandleUiInput(m_reUiPlayer))
                {
                    return;
                }
            }
            // ToArray lets the list grow while it is walked, for example when a phone initializes
            // during handling.
            foreach (SmartphoneUI smartphoneUI in m_liSmartphones.ToArray())
            {
                // A phone that is itself an active receiver already had its turn above.
                if (smartphoneUI != null && !m_liActiveInputReceivers.Contains(smartphoneUI) && smartphoneUI.bHandleUiInput(m_reUiPlayer))
                {
                    return;
                }
            }
        }

        public void AddActiveInputReceiver(IUiInputReceiver _receiver)
        {
            // Removing first moves a receiver that is already active to the end, making it first
            // in line, and keeps the list free of duplicates.
            m_liActiveInputReceivers.Remove(_receiver);
            m_liActiveInputReceivers.Add(_receiver);
        }

        public void RemoveActiveInputReceiver(IUiInputReceiver _receiver)
        {
            m_liActiveInputReceivers.Remove(_receiver);
        }

        public bool bSubmitInputDown()
        {
            return m_reUiPlayer.GetButtonDown(m_iUISubmitAction);
        }

        public bool bCancelInputDown()
        {
            return m_reUiPlayer.GetButtonDown(m_iUICancelAction);
        }

        public bool bUiSwitchLeftPrimaryInputDown()
        {
            return m_reUiPlayer.GetButtonDown(m_iUISwitchLeftPrimaryAction);
        }

        public bool bUiSwitchRightPrimaryInputDown()
        {
            return m_reUiPlayer.GetButtonDown(m_iUISwitchRightPrimaryAction);
        }

        public bool bUiSwitchLeftSecondaryInputDown()
        {
            return m_reUiPlayer.GetButtonDown(m_iUISwitchLeftSecondaryAction);
        }

        public bool bUiSwitchRightSecondaryInputDown()
        {
            return m_reUiPlayer.GetButtonDown(m_iUISwitchRightSecondaryAction);
        }

        /// <summary>
        /// Whether the action of the input hint went down this frame.
        /// </summary>
        public bool bButtonDown(UIInputHintDataSO _inputHintData)
        {
            return m_reUiPlayer.GetButtonDown((int)_inputHintData);
        }

        /// <summary>
        /// Whether the UI player last used a joystick.
        /// </summary>
        public bool bUiPlayerJoystickInput()
        {
            // Null when no controller has been active yet, which counts as not a joystick.
            return m_reUiPlayer.controllers.GetLastActiveController()?.type == ControllerType.Joystick;
        }

        public bool bButtonHeld(int _iActionId)
        {
            return m_reUiPlayer.GetButton(_iActionId);
        }

        public bool bButtonHeld(UIInputHintDataSO _inputHintData)
        {
            return bButtonHeld((int)_inputHintData);
        }

        /// <summary>
        /// Follows the holding of the input hint's action from now on, for others than the UIManager's receivers:
        /// reports the progress each frame, and completes once it was held the hint's hold duration; releasing it, or
        /// _bCanContinueHold turning false, cancels it. One hold at a time; a new one replaces the old one.
        /// </summary>
        public void StartExternalHoldInput(UIInputHintDataSO _inputHintData, Action<float> _onHoldProgress, Action _onHoldCompleted, Action _onHoldCanceled, Func<bool> _bCanContinueHold)
        {
            m_externalHoldInput = _inputHintData;
            m_onExternalHoldProgress = _onHoldProgress;
            m_onExternalHoldCompleted = _onHoldCompleted;
            m_onExternalHoldCanceled = _onHoldCanceled;
            m_bCanContinueExternalHold = _bCanContinueHold;
            m_fExternalHoldTime = 0f;
            StartButtonHoldSFX();
        }

        private void UpdateExternalHoldInput()
        {
            if (m_externalHoldInput == null)
            {
                return;
            }
            // Checked before time is added, so a release on the last frame cancels rather than
            // completes.
            if (!m_reUiPlayer.GetButton((int)m_externalHoldInput) || (m_bCanContinueExternalHold != null && !m_bCanContinueExternalHold()))
            {
                // The callback is taken before StopExternalHoldInput clears it and is called after
                // it. A hold that the callback starts is then not wiped.
                Action onCanceled = m_onExternalHoldCanceled;
                StopExternalHoldInput();
                onCanceled?.Invoke();
                return;
            }
            // Unscaled, so holds go on while the time scale is 0.
            m_fExternalHoldTime += Time.unscaledDeltaTime;
            float fHoldDuration = m_externalHoldInput.fGetHoldInputDuration();
            if (m_fExternalHoldTime >= fHoldDuration)
            {
                Action onCompleted = m_onExternalHoldCompleted;
                StopExternalHoldInput();
                onCompleted?.Invoke();
                return;
            }
            // Reported only below completion: with a 1 second duration, 0.4 held reports 0.4. The
            // completing frame calls completed instead of reporting 1.
            m_onExternalHoldProgress?.Invoke(m_fExternalHoldTime / fHoldDuration);
        }

        private void StopExternalHoldInput()
        {
            m_externalHoldInput = null;
            m_onExternalHoldProgress = null;
            m_onExternalHoldCompleted = null;
            m_onExternalHoldCanceled = null;
            m_bCanContinueExternalHold = null;
            StopButtonHoldSFX();
        }

        /// <summary>
        /// _dependency needs the players' mouse; the cursor shows unless _bShowCursor is false.
        /// </summary>
        public void AddPlayerMouseDependency(object _dependency, bool _bShowCursor = true)
        {
            m_hashPlayerMouseDependencies.Add(_dependency);
            // Only ever turns the cursor on; a dependency added with false leaves a shown cursor
            // shown.
            Cursor.visible |= _bShowCursor;
        }

        public void RemovePlayerMouseDependency(object _dependency)
        {
            m_hashPlayerMouseDependencies.Remove(_dependency);
            // The cursor shows while any dependency remains, even one added with _bShowCursor
            // false.
            Cursor.visible = m_hashPlayerMouseDependencies.Count > 0;
        }

        public static void PlayButtonPressSFX()
        {
            // Callable without an instance; a null clip is then passed on.
            UIAudio.PlayOneShot(Instance?.m_sfxButtonPress);
        }

        public static void PlaySelectableHoverSFX()
        {
            UIAudio.PlayOneShot(Instance?.m_sfxSelectableHover);
        }

        public static void PlaySwitchPageSFX()
        {
            UIAudio.PlayOneShot(Instance?.m_sfxSwitchPage);
        }

        /// <summary>
        /// Loops the button hold sound until StopButtonHoldSFX.
        /// </summary>
        public static void StartButtonHoldSFX()
        {
            // Does nothing without an instance, an audio source or a clip.
            if (Instance == null || Instance.m_audioSourceButtonHold == null || Instance.m_sfxButtonHold == null)
            {
                return;
            }
            AudioSource audioSource = Instance.m_audioSourceButtonHold;
            audioSource.clip = Instance.m_sfxButtonHold.m_audioClip;
            audioSource.loop = true;
            audioSource.Play();
        }

        public static void StopButtonHoldSFX()
        {
            if (Instance != null && Instance.m_audioSourceButtonHold != null)
            {
                Instance.m_audioSourceButtonHold.Stop();
            }
        }

        /// <summary>
        /// Places the smart tooltip (_rtTooltip, in screen pixels from the bottom left) at the pointer; its first level
        /// opens away from the nearer screen edges and the second level beside the first, on the same side.
        /// </summary>
        public static void UpdateSmartTooltipAnchorPositions(Vector2 _v2ScreenPosition, RectTransform _rtTooltip, RectTransform _rtFirstLevel, RectTransform _rtSecondLevel)
        {
            // A pointer on the right half opens left, and one on the upper half opens down. On
            // 1920x1080 with the pointer at (1500, 300), a 200x100 first level sits at (-200, 0)
            // and a 150x80 second level at (-350, 0).
            bool bOpenLeft = _v2ScreenPosition.x > Screen.width * 0.5f;
            bool bOpenDown = _v2ScreenPosition.y > Screen.height * 0.5f;
            Vector2 v2FirstSize = _rtFirstLevel.sizeDelta;
            Vector2 v2SecondSize = _rtSecondLevel.sizeDelta;

            _rtTooltip.anchoredPosition = _v2ScreenPosition;
            Vector2 v2First = new Vector2(bOpenLeft ? -v2FirstSize.x : 0f, bOpenDown ? -v2FirstSize.y : 0f);
            _rtFirstLevel.anchoredPosition = v2First;
            // Vertically the second level starts where the first does, at the pointer's height,
            // and opens the same way.
            _rtSecondLevel.anchoredPosition = new Vector2(bOpenLeft ? v2First.x - v2SecondSize.x : v2First.x + v2FirstSize.x, bOpenDown ? -v2SecondSize.y : 0f);
        }

        /// <summary>
        /// The colours in which the UI tells a state: neutral, good or bad, changes not saved yet.
        /// </summary>
        public static class UIConstants
        {
            public static readonly Color NeutralInfoColor = new Color(0.5f, 0.5f, 0.5f);
            public static readonly Color PositiveInfoBackgroundColor = new Color(0.2f, 0.6f, 0.2f);
            public static readonly Color NegativeInfoBackgroundColor = new Color(0.6f, 0.2f, 0.2f);
            public static readonly Color PendingChangesColor = new Color(1f, 0.8f, 0.2f);
        }
    }
}
