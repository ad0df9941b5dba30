/*
 * Displays the player's experience, currency and credit totals and decides which of the three are
 * visible. The game state picks the set: Dungeon shows experience and credit, Shop shows
 * experience and currency, and opening a shop while in the Shop state shows all three. Credit
 * appears only once m_unlockCreditMilestone is unlocked. Totals are refreshed in full when the
 * player possesses an entity, and one at a time from resource modified events, which also drive
 * the change indicators. During combat the panel fades out after changes, unless
 * s_bRunEndingScreenActive keeps it shown.
 */
using ELLEDEX.GameState;
using ELLEDEX.PlayerProgression;
using System.Collections;
using UnityEngine;
using TMPro;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Shop;
using LB_Utility.Unity.Extensions;

namespace ELLEDEX.UI.Ingame
{

    public class PlayerResourceUI : IngameHUDCanvas
    {
        /// <summary>
        /// Seconds the panel stays fully visible after a change during combat before it starts
        /// fading, followed below by the length of that fade.
        /// </summary>
        [SerializeField] private float m_fExpCurrencyFadeOutDelay = 3;
        [SerializeField] private float m_fExpCurrencyFadeOutDuration = 3;
        [SerializeField] private CanvasGroup m_canvasGroup = default;

        [SerializeField] private ProgressionMilestoneBase_SO m_unlockCreditMilestone = default;

        [Header("Experience UI")]
        [SerializeField] private GameObject m_goExperience;
        [SerializeField] private TextMeshProUGUI m_txtExperience;
        [SerializeField] private ResourceChangedIndicator m_experienceChangedIndicator = default;

        [Header("Currency UI")]
        [SerializeField] private GameObject m_goCurrency;
        [SerializeField] private TextMeshProUGUI m_txtCurrency;
        [SerializeField] private ResourceChangedIndicator m_currencyChangedIndicator = default;

        [Header("Credit UI")]
        [SerializeField] private GameObject m_goCredit;
        [SerializeField] private TextMeshProUGUI m_txtCredit;
        [SerializeField] private ResourceChangedIndicator m_creditChangedIndicator = default;

        private IEnumerator m_coroExpCurrencyFade;
        private bool m_bInCombat = false;
        /// <summary>
        /// Public static flag; while it is true, the panel stays visible even in combat.
        /// </summary>
        public static bool s_bRunEndingScreenActive = false;

        private bool bShowResources
        {
            get
            {
                // The panel is shown outside combat, or in combat when the run ending screen is
                // active. Only being in combat with the flag false returns false.
                return !m_bInCombat || s_bRunEndingScreenActive;
            }
        }

        /// <summary>
        /// Also tracks the milestone subscription. InitResources subscribes only while this is
        /// false, and the unlock handler unsubscribes once it turns true, so OnDestroy unsubscribes
        /// under the same condition.
        /// </summary>
        private bool m_bCreditResourceUnlocked = false;

        public static PlayerResourceUI Instance { get; private set; }

        protected override void OnAwake()
        {
            Instance = this;

            AddVisibilityDependency(this);

            InitResources();

            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerPossessionEvent>(OnPlayerPossessedEntity);
            EntityManager.OnPlayerCombatStateChanged += OnPlayerCombatStateChanged;

            GameStateManager.OnGameStateChanged += OnGameStateChanged;

            ShopManager.s_shopOpenedEvent += OnShopOpened;
            ShopManager.s_shopClosedEvent += OnShopClosed;

            // Starts with the Dungeon layout of experience and credit.
            SetResourcesActiveByFlag(true, false, true);
        }

        private void OnDestroy()
        {
            // Cleared only if this object is still the registered instance, so a newer one is left
            // in place.
            if (Instance == this)
            {
                Instance = null;
            }

            if (!m_bCreditResourceUnlocked)
            {
                ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
            }

            // Both event manager instances are null-checked here before listeners are removed,
            // unlike in OnAwake and InitResources.
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerPossessionEvent>(OnPlayerPossessedEntity);
            EntityManager.OnPlayerCombatStateChanged -= OnPlayerCombatStateChanged;

            GameStateManager.OnGameStateChanged -= OnGameStateChanged;

            ShopManager.s_shopOpenedEvent -= OnShopOpened;
            ShopManager.s_shopClosedEvent -= OnShopClosed;

            UnityEventManager<Entities.PossessionSystem.PlayerEvent> playerEventManager = UnityEventManager<Entities.PossessionSystem.PlayerEvent>.Instance;

            if (playerEventManager != null)
            {
                playerEventManager.RemoveListener<PlayerResourceModifiedEvent>(OnPlayerResourceModified);
            }
        }

        private void OnShopOpened(GameObject _goInvoker, GameObject _goInteractable, ShopAssortment _assortmentInstance)
        {
            // All three resources are shown only if the game state is Shop when the shop opens. In
            // other states the layout is left unchanged.
            if (GameStateManager.eGameState == GameStateManager.GameState.Shop)
            {
                SetResourcesActiveByFlag(true, true, true);
            }
        }

        private void OnShopClosed(GameObject _goInvoker, ShopAssortment _assortmentInstance)
        {
            // Closing restores the layout for the current state, which in the Shop state drops
            // credit again.
            UpdateActiveResourcesByGameState(GameStateManager.eGameState);
        }

        private void OnGameStateChanged(GameStateManager.GameState _eGameState)
        {
            UpdateActiveResourcesByGameState(_eGameState);
        }

        public void UpdateActiveResourcesByGameState(GameStateManager.GameState _eGameState)
        {
            // States other than Dungeon and Shop fall through and keep the current layout.
            switch (_eGameState)
            {
                case GameStateManager.GameState.Dungeon:
                    {
                        SetResourcesActiveByFlag(true, false, true);
                        break;
                    }
                case GameStateManager.GameState.Shop:
                    {
                    SetResourcesActiveByFlag(true, true, false);
                    break;
                    }
            }
        }

        //---------------------------------------------------------------------------------------
        // Hide / show UI when entering / leaving Combat

        /// <summary>
        /// when player got possesed by one of its entities
        /// </summary>
        private void OnPlayerPossessedEntity(PlayerPossessionEvent _event)
        {
            // Takes all three totals from the possessed entity's PlayerResources without
            // triggering the change indicators.
            UpdateResourceAmounts(_event);
        }

        private void OnPlayerCombatStateChanged(bool _bInCombat)
        {
            m_bInCombat = _bInCombat;

            // Leaving combat cancels any fade and shows the panel at once. Entering combat without
            // the run ending screen fades the panel out with no delay, over
            // m_fExpCurrencyFadeOutDuration.
            if (bShowResources)
            {
                this.StopCoroutine(ref m_coroExpCurrencyFade);
                m_canvasGroup.alpha = 1;
            }
            else
            {
                StartFadeOutResources(0);
            }
        }

        private void InitResources()
        {
            // If the milestone is already unlocked, no listener is added, and OnDestroy relies on
            // that.
            m_bCreditResourceUnlocked = ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_unlockCreditMilestone);
            if (!m_bCreditResourceUnlocked)
            {
                ProgressionSaveData.OnProgressionMilestoneUnlocked += OnProgressionMilestoneUnlocked;
            }

            m_txtExperience.text = "0";
            m_txtCurrency.text = "0";
            m_canvasGroup.alpha = 1;

            UnityEventManager<Entities.PossessionSystem.PlayerEvent>.Instance.AddListener<PlayerResourceModifiedEvent>(OnPlayerResourceModified);
        }

        private void OnProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestone)
        {
            // Other milestones are ignored. After the matching one, the listener is removed so the
            // handler acts at most once, and the layout is refreshed so credit can appear.
            if(_milestone == m_unlockCreditMilestone)
            {
                m_bCreditResourceUnlocked = true;
                ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
                UpdateActiveResourcesByGameState(GameStateManager.eGameState);
            }
        }

        private void UpdateResourceAmounts(PlayerPossessionEvent _event)
        {
            SetExperienceAmount(_event.m_entityController.PlayerResources.iExperience);
            SetCurrencyAmount(_event.m_entityController.PlayerResources.iCurrency);
            SetCreditAmount(_event.m_entityController.PlayerResources.iCredit);
        }

        /// <summary>
        /// Listener
        /// When player resource amount got modified
        /// </summary>
        private void OnPlayerResourceModified(PlayerResourceModifiedEvent _event)
        {
            switch (_event.m_eResourceType)
            {
                case PlayerProgression.PlayerResources.ResourceType.Experience:
                    {
                        SetExperienceAmount(_event.m_iNewValue);
                        m_experienceChangedIndicator.OnResourceChanged(_event.m_iAmountChanged);
                        break;
                    }
                case PlayerProgression.PlayerResources.ResourceType.Currency:
                    {
                        SetCurrencyAmount(_event.m_iNewValue);
                        m_currencyChangedIndicator.OnResourceChanged(_event.m_iAmountChanged);
                        break;
                    }
                        
                case PlayerProgression.PlayerResources.ResourceType.Credit:
                    {
                        SetCreditAmount(_event.m_iNewValue);
                        m_creditChangedIndicator.OnResourceChanged(_event.m_iAmountChanged);
                        break;
                    }
                // Unknown resource types return before the fade logic, so they neither update any
                // text nor restart the fade.
                default:
                    return;
            }

            // In combat, each handled change shows the panel again. With a delay of 3 and a
            // duration of 3, it stays at alpha 1 for 3 s and then fades over the next 3 s.
            if (bShowResources == false)
            {
                StartFadeOutResources(m_fExpCurrencyFadeOutDelay);
            }
        }

        private void SetExperienceAmount(int _iExperience)
        {
            m_txtExperience.text = $"{_iExperience}";
        }

        private void SetCurrencyAmount(int _iCurrency)
        {
            m_txtCurrency.text = $"{_iCurrency}";
        }

        private void SetCreditAmount(int _iCredit)
        {
            m_txtCredit.text = $"{_iCredit}";
        }

        //---------------------------------------------------------------------------------------

        private void StartFadeOutResources(float _fDelay)
        {
            // The coroutine is tracked in m_coroExpCurrencyFade so that leaving combat can stop
            // it.
            this.StartCoroutine(ref m_coroExpCurrencyFade, coroFadeOutResources(_fDelay));
        }

        /// <summary>
        /// Sets alpha to 1, waits _fDelay seconds of frame time, then lerps alpha from 1 to 0 over
        /// m_fExpCurrencyFadeOutDuration and finally sets it to exactly 0. A zero duration skips
        /// the lerp and hides the panel at once.
        /// </summary>
        private IEnumerator coroFadeOutResources(float _fDelay)
        {
            m_canvasGroup.alpha = 1;
            float fTime = 0;

            while (fTime < _fDelay)
            {
                fTime += Time.deltaTime;

                yield return null;
            }

            fTime = 0;

            while (fTime < m_fExpCurrencyFadeOutDuration)
            {
                fTime += Time.deltaTime;

                float fT = fTime / m_fExpCurrencyFadeOutDuration;

                m_canvasGroup.alpha = Mathf.Lerp(1, 0, fT);

                yield return null;
            }

            m_canvasGroup.alpha = 0;
        }

        public void SetResourcesActiveByFlag(bool _bShowExperience, bool _bShowCurrency, bool _bShowCredit)
        {
            m_goExperience.SetActive(_bShowExperience);
            m_goCurrency.SetActive(_bShowCurrency);
            // Credit is shown only when it is both requested and unlocked, so callers can pass
            // true before the milestone is reached.
            m_goCredit.SetActive(_bShowCredit && m_bCreditResourceUnlocked);

            // Any layout change makes the panel fully visible, then starts a delayed fade again if
            // the resources should be hidden.
            m_canvasGroup.alpha = 1;

            if (bShowResources == false)
            {
                StartFadeOutResources(m_fExpCurrencyFadeOutDelay);
            }
        }
    }
}
