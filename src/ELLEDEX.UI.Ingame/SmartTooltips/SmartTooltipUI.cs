/*
 * Runs one scene-wide tooltip panel that holds many tooltip sub-panels and shows one content kind
 * at a time, sometimes with a shared input-hint strip. Each show method follows the same order:
 * DisableAllTooltips deactivates every sub-panel and artifact slot, the chosen sub-panel gets its
 * data and is activated, input hints are set when the caller passes them, and OnShow places the
 * panel at the mouse pointer, follows pointer movement and enables the canvas. Hide stops
 * following the pointer and disables the canvas, but leaves sub-panels as they are. For spells it
 * keeps an artifact page that it shares with SpellArtifactsTooltip, so the icon row and the
 * per-artifact tooltips show the same slice of the list.
 */
using System.Collections.Generic;

using UnityEngine;

using LB_Utility.Unity;
using LB_Utility.Maths;

using ELLEDEX.Artifacts;
using ELLEDEX.Consumables;
using ELLEDEX.Shop;
using ELLEDEX.UI.Core;
using ELLEDEX.World;
using ELLEDEX.InputUtils;
using ELLEDEX.EntityAbilities;
using ELLEDEX.StatTrackingSystem.EventListener;
using ELLEDEX.GameConstants;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class SmartTooltipUI : MonoBehaviour
    {
        /// <summary>
        /// Visibility of the whole tooltip is this canvas's enabled flag, set by OnShow and Hide;
        /// which sub-panel shows is a separate matter of GameObject activity.
        /// </summary>
        [SerializeField] private Canvas m_canvas = default;

        /// <summary>
        /// Root rect handed to UIManager.UpdateSmartTooltipAnchorPositions along with
        /// m_rtFirstLevel and m_rtSecondLevel each time the pointer moves.
        /// </summary>
        [SerializeField] private RectTransform m_rectTransform = default;

        [SerializeField] private InfoButtonTooltip m_infoButtonTooltip = default;
        [SerializeField] private SmartphoneAppTooltip m_smartphoneAppTooltip = default;
        [SerializeField] private FloorMapRoomSlotTooltip m_floorMapRoomSlotTooltip = default;
        [SerializeField] private GameplayPursuitTooltip m_gameplayPursuitTooltip = default;
        [SerializeField] private MedalTooltip m_medalTooltip = default;
        [SerializeField] private SpellTooltip m_spellTooltip = default;
        /// <summary>
        /// Filled by ShowUiDisplayDataTooltip from a UIDisplayDataContainer_SO.
        /// </summary>
        [SerializeField] private UIDisplayDataTooltip m_imprintArtifactTooltip = default;
        [SerializeField] private SpellArtifactsTooltip m_spellArtifactsTooltip = default;
        [SerializeField] private ConsumableTooltip m_consumableTooltip = default;
        [SerializeField] private ShopItemTooltip m_shopItemTooltip = default;
        [SerializeField] private CollectionSmartTooltip m_collectionSmartTooltip = default;
        [SerializeField] private FactionOverviewTooltip m_factionOverviewTooltip = default;
        [SerializeField] private FactionReputationTooltip m_factionReputationTooltip = default;
        [SerializeField] private FactionRewardTooltip m_factionRewardTooltip = default;
        [SerializeField] private AchievementTooltip m_achievementTooltip = default;
        [SerializeField] private DungeonModifierTooltip m_modifierTooltip = default;

        /// <summary>
        /// One hint strip shared by several show methods. DisableAllTooltips always hides it, so it
        /// is visible only when the current show method turns it back on.
        /// </summary>
        [SerializeField] private InputHintTooltip m_inputHintTooltip = default;

        [SerializeField] private ArtifactTooltip p_artifactTooltip = default;
        /// <summary>
        /// Per-artifact tooltips; slot i shows the artifact at index page * page size + i and is
        /// deactivated when the list has no artifact there.
        /// </summary>
        [SerializeField] private ArtifactTooltip[] m_arArtifactTooltips = default;


        [SerializeField] private RectTransform m_rtFirstLevel = default;
        [SerializeField] private RectTransform m_rtSecondLevel = default;


        /// <summary>
        /// Set in Awake and cleared in OnDestroy only if it still points to this object, so
        /// destroying an older instance does not wipe a newer one.
        /// </summary>
        public static SmartTooltipUI Instance { get; private set; }


        /// <summary>
        /// Page size comes from SpellArtifactsTooltip so both classes slice the artifact list the
        /// same way.
        /// </summary>
        public int iMaxArtifactsDisplayed => m_spellArtifactsTooltip.iMaxArtifactsDisplayed;

        /// <summary>
        /// Reset to 0 whenever a spell is shown; changed only by IncreaseArtifactPage.
        /// </summary>
        private int m_iCurrentArtifactPage = 0;
        /// <summary>
        /// Ceiling of artifact count over page size, or 0 when the spell has no artifacts.
        /// </summary>
        private int m_iArtifactPages = 0;

        #region Unity Behaviour

        void Awake()
        {
            Instance = this;

            // Hide comes first so the canvas starts disabled, then every sub-panel is deactivated
            // so nothing left active in the scene flashes on the first show.
            Hide();
            DisableAllTooltips();

            // These subscriptions last for the object's whole life, not just while the tooltip is
            // visible.
            UIScreenInfoButton.OnShowInfo += ShowInfoTooltip;
            UIScreenInfoButton.OnHideInfo += Hide;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            UIScreenInfoButton.OnShowInfo -= ShowInfoTooltip;
            UIScreenInfoButton.OnHideInfo -= Hide;
            // The pointer handler is removed here as well, in case the object is destroyed while
            // the tooltip is still shown.
            PlayerMousePointer.OnPlayerMousePointerPositionChanged -= UpdateTooltipAnchorPositions;
        }

        #endregion

        public void ShowModifierTooltip(string _strName, string _strDescription)
        {
            DisableAllTooltips();

            this.m_modifierTooltip.SetData(_strName, _strDescription);

            this.m_modifierTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowAchievementTooltip(string _strName, string _strType, string _strDescription, Color _titleBgColor, bool _bIsUnlocked)
        {
            DisableAllTooltips();

            this.m_achievementTooltip.SetData(_strName, _strType, _strDescription, _titleBgColor, _bIsUnlocked);

            m_achievementTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowAchievementTooltip(string _strName, string _strType, string _strDescription, Color _titleBgColor, Sprite _rewardIcon, string _strRewardName, Color _rewardBgColor, bool _bIsUnlocked)
        {
            DisableAllTooltips();

            this.m_achievementTooltip.SetData(_strName, _strType, _strDescription, _titleBgColor, _bIsUnlocked, _rewardIcon, _strRewardName, _rewardBgColor);

            m_achievementTooltip.gameObject.SetActive(true);

            OnShow();
        }

        /// <summary>
        /// The hint strip appears only when _collectRewardInputSO is non-null; otherwise it stays
        /// hidden from DisableAllTooltips.
        /// </summary>
        public void ShowAchievementTooltip(string _strName, string _strType, string _strDescription, bool _bIsUnlocked, bool _bCanCollectReward, bool _bIsRewardCollected, Sprite _rewardIcon, string _strRewardName, Color _titleBgColor, Color _rewardBgColor, UIInputHintDataSO _collectRewardInputSO = null)
        {
            DisableAllTooltips();

            this.m_achievementTooltip.SetData(_strName, _strType, _strDescription, _bIsUnlocked, _bCanCollectReward, _bIsRewardCollected, _rewardIcon, _strRewardName, _titleBgColor, _rewardBgColor);

            m_achievementTooltip.gameObject.SetActive(true);

            if (_collectRewardInputSO != null)
            {
                m_inputHintTooltip.SetData(_collectRewardInputSO);

                m_inputHintTooltip.gameObject.SetActive(true);
            }

            OnShow();
        }

        public void ShowFactionRewardTooltip(string _strName, string _strSubtitle, string _strDescription, string _strCollectionState, Color _factionColor, Color _collectionStateColor)
        {
            DisableAllTooltips();

            this.m_factionRewardTooltip.SetData(_strName, _strSubtitle, _strDescription, _strCollectionState, _factionColor, _collectionStateColor);

            m_factionRewardTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowFactionReputationTooltip(string _strFactionName, string _strFactionDescription, string _strReputationText, Color _factionColor, UIInputHintDataSO _inputHintSO)
        {
            DisableAllTooltips();

            this.m_factionReputationTooltip.SetData(_strFactionName, _strFactionDescription, _strReputationText, _factionColor);

            m_factionReputationTooltip.gameObject.SetActive(true);

            #region input

            // Unlike the other show methods, this one activates the hint strip without checking
            // _inputHintSO.
            m_inputHintTooltip.SetData(_inputHintSO);

            m_inputHintTooltip.gameObject.SetActive(true);

            #endregion

            OnShow();
        }

        public void ShowFactionOverviewTooltip(string _strFactionName, string _strFactionDescription, Color _factionColor, Sprite _factionCrest)
        {
            DisableAllTooltips();

            this.m_factionOverviewTooltip.SetData(_strFactionName, _strFactionDescription, _factionColor, _factionCrest);

            m_factionOverviewTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowCollectionItemTooltip(string _strTitle, string _strType, Color _typeColor, string _strDescription, string _strCollectionState, Color _collectionStateColor, string _strOptionalInfo, Color _optionalInfoColor)
        {
            DisableAllTooltips();

            this.m_collectionSmartTooltip.SetCollectionItemData(_strTitle, _strType, _typeColor, _strDescription, _strCollectionState, _collectionStateColor, _strOptionalInfo, _optionalInfoColor);

            m_collectionSmartTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowCollectionItemTooltip(string _strTitle, string _strType, Color _typeColor, string _strDescription, string _strCollectionState, Color _collectionStateColor)
        {
            DisableAllTooltips();

            this.m_collectionSmartTooltip.SetCollectionItemData(_strTitle, _strType, _typeColor, _strDescription, _strCollectionState, _collectionStateColor);

            m_collectionSmartTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowCollectionSubCategoryTooltip(string _strTitle, Color _titleColor, string _strDescription, string _strCollectionState, Color _collectionStateColor, string _strReputationInfo, Color _reputationInfoColor)
        {
            DisableAllTooltips();

            this.m_collectionSmartTooltip.SetCollectionSubCategoryData(_strTitle, _titleColor, _strDescription, _strCollectionState, _collectionStateColor, _strReputationInfo, _reputationInfoColor);

            m_collectionSmartTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowAwardSubCategoryTooltip(string _strTitle, Color _titleColor, string _strDescription, string _strCollectionState, Color _collectionStateColor)
        {
            DisableAllTooltips();

            this.m_achievementTooltip.SetAwardSubCategoryData(_strTitle, _titleColor, _strDescription, _strCollectionState, _collectionStateColor);

            m_achievementTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowUiDisplayDataTooltip(UIDisplayDataContainer_SO _uiDisplayDataSO, string _strAdditionalText, params UIInputHintDataSO[] _arInputHintDatas)
        {
            DisableAllTooltips();

            m_imprintArtifactTooltip.SetData(_uiDisplayDataSO, _strAdditionalText);

            m_imprintArtifactTooltip.gameObject.SetActive(true);

            #region data

            // False for a null or empty params array; the strip is then explicitly hidden.
            bool hasInputHints = _arInputHintDatas != null && _arInputHintDatas.Length > 0;

            if (hasInputHints)
            {
                m_inputHintTooltip.SetData(_arInputHintDatas);
            }

            m_inputHintTooltip.gameObject.SetActive(hasInputHints);

            #endregion

            OnShow();
        }

        public void ShowGameplayPursuitTooltip(RuntimePursuitData _pursuitData)
        {
            DisableAllTooltips();

            m_gameplayPursuitTooltip.SetData(_pursuitData);

            m_gameplayPursuitTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowFloorRoomTooltip(List<MapMarkerType> _liRoomContents, string _strRoomName, Color _titleColor, bool _bTeleportBlocked, params UIInputHintDataSO[] _arInputHintDatas)
        {
            DisableAllTooltips();

            m_floorMapRoomSlotTooltip.SetData(_liRoomContents, _strRoomName, _titleColor, _bTeleportBlocked);

            m_floorMapRoomSlotTooltip.gameObject.SetActive(true);

            #region data

            // A blocked teleport hides the hints even when the caller passes some.
            bool hasInputHints = !_bTeleportBlocked && _arInputHintDatas != null && _arInputHintDatas.Length > 0;

            if (hasInputHints)
            {
                m_inputHintTooltip.SetData(_arInputHintDatas);
            }

            m_inputHintTooltip.gameObject.SetActive(hasInputHints);

            #endregion

            OnShow();
        }

        public void ShowMedalTooltip(string _strName, string _strDescription)
        {
            DisableAllTooltips();

            m_medalTooltip.SetData(_strName, _strDescription);

            m_medalTooltip.gameObject.SetActive(true);

            OnShow();
        }

        public void ShowSmartphoneAppTooltip(string _strAppTitle, string _strAppDescription, params UIInputHintDataSO[] _arInputHintDatas)
        {
            DisableAllTooltips();

            this.m_smartphoneAppTooltip.SetData(_strAppTitle, _strAppDescription);
            m_smartphoneAppTooltip.gameObject.SetActive(true);

            #region input hint

            bool hasInputHint = _arInputHintDatas != null && _arInputHintDatas.Length > 0;

            if (hasInputHint)
            {
                m_inputHintTooltip.SetData(_arInputHintDatas);
            }

            m_inputHintTooltip.gameObject.SetActive(hasInputHint);

            #endregion

            OnShow();
        }

        /// <summary>
        /// Reached only through the UIScreenInfoButton.OnShowInfo subscription made in Awake.
        /// </summary>
        private void ShowInfoTooltip(string _strInfoTitle, string _strInfoDescription)
        {
            DisableAllTooltips();

            m_infoButtonTooltip.SetData(_strInfoTitle, _strInfoDescription);
            m_infoButtonTooltip.gameObject.SetActive(true);

            OnShow();
        }

        /// <summary>
        /// Shop items show input hints only when _bCanBePurchased is true; see SetShopItemData.
        /// </summary>
        public void Show(ShopItemEntry _shopItemEntry, string _strDisplayName, string _strDisplayDescription, bool _bCanBePurchased, bool _bHasExtraDescription, ShopConstants _shopConstants, bool _bDisplayContainerWarning, string _strType = null, string _strInfoText = null, params UIInputHintDataSO[] _arInputHintDatas)
        {
            DisableAllTooltips();

            SetShopItemData(_shopItemEntry, _strDisplayName, _strDisplayDescription, _bCanBePurchased, _bHasExtraDescription, _shopConstants, _bDisplayContainerWarning, _strType, _strInfoText, _arInputHintDatas);

            OnShow();
        }

        public void Show(Consumable _consumable, params UIInputHintDataSO[] _arInputHintDatas)
        {
            DisableAllTooltips();

            SetConsumableData(_consumable, _arInputHintDatas);

            OnShow();
        }

        public void Show(IAbilityGetter _ISpell, List<IAbilityArtifact> _liSpellArtifacts, params UIInputHintDataSO[] _arInputHintDatas)
        {
            DisableAllTooltips();

            SetSpellData(_ISpell, _liSpellArtifacts, _arInputHintDatas);

            OnShow();
        }

        /// <summary>
        /// Must run before a sub-panel is filled, because each show method activates only what it
        /// needs. Passing null to UpdatArtifactTooltips deactivates every artifact slot, since no
        /// index fits a null list.
        /// </summary>
        private void DisableAllTooltips()
        {
            m_infoButtonTooltip.gameObject.SetActive(false);

            m_smartphoneAppTooltip.gameObject.SetActive(false);

            m_floorMapRoomSlotTooltip.gameObject.SetActive(false);
            m_gameplayPursuitTooltip.gameObject.SetActive(false);

            m_medalTooltip.gameObject.SetActive(false);
            m_imprintArtifactTooltip.gameObject.SetActive(false);
            m_spellTooltip.gameObject.SetActive(false);
            m_spellArtifactsTooltip.gameObject.SetActive(false);
            m_consumableTooltip.gameObject.SetActive(false);
            m_inputHintTooltip.gameObject.SetActive(false);
            m_shopItemTooltip.gameObject.SetActive(false);
            m_collectionSmartTooltip.gameObject.SetActive(false);
            m_factionOverviewTooltip.gameObject.SetActive(false);
            m_factionReputationTooltip.gameObject.SetActive(false);
            m_factionRewardTooltip.gameObject.SetActive(false);
            m_achievementTooltip.gameObject.SetActive(false);

            m_modifierTooltip.gameObject.SetActive(false);

            UpdatArtifactTooltips(null);
        }

        private void OnShow()
        {
            // The panel is placed at the current pointer position right away, so it does not
            // appear at a stale spot before the pointer next moves.
            UpdateTooltipAnchorPositions(PlayerMousePointer.v2ScreenPosition);

            // Removing before adding keeps exactly one handler when show methods are called
            // repeatedly without Hide in between; removing an absent handler has no effect.
            PlayerMousePointer.OnPlayerMousePointerPositionChanged -= UpdateTooltipAnchorPositions;
            PlayerMousePointer.OnPlayerMousePointerPositionChanged += UpdateTooltipAnchorPositions;

            m_canvas.enabled = true;
        }

        /// <summary>
        /// Also the handler for UIScreenInfoButton.OnHideInfo. Sub-panels stay active until the
        /// next DisableAllTooltips.
        /// </summary>
        public void Hide()
        {
            PlayerMousePointer.OnPlayerMousePointerPositionChanged -= UpdateTooltipAnchorPositions;
            m_canvas.enabled = false;
        }

        private void SetShopItemData(ShopItemEntry _shopItemEntry, string _strDisplayName, string _strDisplayDescription, bool _bCanBePurchased, bool _bHasExtraDescription, ShopConstants _shopConstants, bool _bDisplayContainerWarning, string _strType = null, string _strInfoText = null, params UIInputHintDataSO[] _arInputHintDatas)
        {
            m_shopItemTooltip.SetData(_shopItemEntry, _strDisplayName, _strDisplayDescription, _bHasExtraDescription, _shopConstants, _bDisplayContainerWarning, _strType, _strInfoText);

            m_shopItemTooltip.gameObject.SetActive(true);

            // No else branch turns the strip off here, so this relies on the caller having run
            // DisableAllTooltips first, as Show does.
            bool hasInputHints = _bCanBePurchased && _arInputHintDatas != null && _arInputHintDatas.Length > 0;

            if (hasInputHints)
            {
                m_inputHintTooltip.SetData(_arInputHintDatas);
                m_inputHintTooltip.gameObject.SetActive(true);
            }
        }

        private void SetConsumableData(Consumable _consumable, params UIInputHintDataSO[] _arInputHintDatas)
        {
            m_consumableTooltip.SetData(_consumable);
            m_consumableTooltip.gameObject.SetActive(true);

            #region data

            bool hasInputHints = _arInputHintDatas != null && _arInputHintDatas.Length > 0;

            if (hasInputHints)
            {
                m_inputHintTooltip.SetData(_arInputHintDatas);
            }

            m_inputHintTooltip.gameObject.SetActive(hasInputHints);

            #endregion
        }

        private void SetSpellData(IAbilityGetter _ISpell, List<IAbilityArtifact> _liArtifacts, params UIInputHintDataSO[] _arInputHintDatas)
        {
            m_spellTooltip.SetData(_ISpell);
            m_spellTooltip.gameObject.SetActive(true);

            #region Artifacts 

            bool hasArtifacts = _liArtifacts != null && _liArtifacts.Count > 0;

            // Each new spell starts on its first page.
            m_iCurrentArtifactPage = 0;
            if(hasArtifacts)
            {
                // The float cast matters: 12 artifacts with a page size of 5 gives ceil(2.4) = 3
                // pages (indices 0–4, 5–9, 10–11), whereas integer division would give 2.
                m_iArtifactPages = Mathf.CeilToInt((float)_liArtifacts.Count / iMaxArtifactsDisplayed);
            }
            else
            {
                m_iArtifactPages = 0;
            }

            if (hasArtifacts)
            {
                // SpellArtifactsTooltip.SetData also starts at page 0, matching
                // m_iCurrentArtifactPage.
                m_spellArtifactsTooltip.SetData(_liArtifacts);
            }
            m_spellArtifactsTooltip.gameObject.SetActive(hasArtifacts);

            #endregion

            #region data

            bool hasInputHints = _arInputHintDatas != null && _arInputHintDatas.Length > 0;

            if (hasInputHints)
            {
                m_inputHintTooltip.SetData(_arInputHintDatas);
            }

            m_inputHintTooltip.gameObject.SetActive(hasInputHints);

            // Runs after the page was reset, so the per-artifact tooltips show page 0 of this
            // spell's list.
            UpdatArtifactTooltips(_liArtifacts);

            #endregion
        }

        /// <summary>
        /// For each slot the artifact index is page * page size + i. For example, page 1 with size
        /// 5 puts slot 2 on index 7, and that slot is active only if the list has more than 7
        /// entries.
        /// </summary>
        private void UpdatArtifactTooltips(List<IAbilityArtifact> _liArtifacts)
        {
            int iSetArtifactToolipCount = 0;

            for (int i = 0; i < m_arArtifactTooltips.Length; ++i)
            {
                ArtifactTooltip artifactTooltip = m_arArtifactTooltips[i];

                int iArtifactIndex = m_iCurrentArtifactPage * m_spellArtifactsTooltip.iMaxArtifactsDisplayed + i;

                bool bEnabled = _liArtifacts != null && _liArtifacts.Count > iArtifactIndex;

                if (bEnabled)
                {
                    artifactTooltip.SetData(_liArtifacts[iArtifactIndex]);

                    ++iSetArtifactToolipCount;
                }

                artifactTooltip.gameObject.SetActive(bEnabled);
            }
        }

        #region tooltip draw methods

        /// <summary>
        /// Positioning itself is done by UIManager, using the panel root and the two level rects.
        /// </summary>
        private void UpdateTooltipAnchorPositions(Vector2 _v2ScreenPosition) =>
            UIManager.UpdateSmartTooltipAnchorPositions(_v2ScreenPosition, m_rectTransform, m_rtFirstLevel, m_rtSecondLevel);

        #endregion

        /// <summary>
        /// Forwards hold progress to the shared hint strip.
        /// </summary>
        public void SetInputHintHoldProgress(float _fProgress)
        {
            m_inputHintTooltip.SetHoldProgress(_fProgress);
        }

        /// <summary>
        /// Steps the page by one within m_iArtifactPages through MathHelper.ModifyZeroBasedIndex,
        /// then refreshes the icon row and the per-artifact tooltips. The caller must pass the same
        /// list that was given to Show, or the page count and the indices will not match.
        /// </summary>
        public void IncreaseArtifactPage(List<IAbilityArtifact> _liArtifacts)
        {
            MathHelper.ModifyZeroBasedIndex(ref m_iCurrentArtifactPage, 1, m_iArtifactPages);

            m_spellArtifactsTooltip.SetPageAndUpdateList(m_iCurrentArtifactPage, _liArtifacts);

            UpdatArtifactTooltips(_liArtifacts);
        }
    }
}
