/*
 * Holds serialized references to the sound effects used by the ingame UI and exposes each one
 * through a static property that reads from the single Instance. Instance has an internal setter,
 * so only code in this assembly assigns it. Until that happens, every static property returns null
 * through the null-conditional access, so callers must tolerate a null clip. The fields carry no
 * logic of their own and are filled in the inspector.
 */
using ELLEDEX.Audio;
using UnityEngine;


namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// Audio data class containing all ingame UI sound effect constants
    /// </summary>
    public class IngameUIAudioConstants : ScriptableObject
    {

        // Static Variables ========================================================================

        public static IngameUIAudioConstants Instance
        {
            // The last assigned asset wins. The properties always read the current value, so
            // swapping Instance changes every clip at once.
            get; internal set;
        }

        // Instanced Variables =====================================================================

        [SerializeField] private AudioClipData m_sfxShowDialogueLetter = default;

        /// <summary>
        /// Clips for switching spell presets, for the smartphone and its apps, and for the preset
        /// editor's ignore and unignore actions.
        /// </summary>
        [SerializeField] private AudioClipData m_sfxSwitchSpellPreset = default;
        [SerializeField] private AudioClipData m_sfxSwitchActiveWildcardSpell = default;
        [SerializeField] private AudioClipData m_sfxOpenSmartphone = default;
        [SerializeField] private AudioClipData m_sfxCloseSmartphone = default;
        [SerializeField] private AudioClipData m_sfxOpenSmartphoneApp = default;
        [SerializeField] private AudioClipData m_sfxCloseSmartphoneApp = default;
        [SerializeField] private AudioClipData m_sfxPresetEditorIgnoreSpell = default;
        [SerializeField] private AudioClipData m_sfxPresetEditorUnignoreSpell = default;

        /// <summary>
        /// Shop clips for opening, closing and buying an item.
        /// </summary>
        [SerializeField] private AudioClipData m_sfxShopOpen = default;
        [SerializeField] private AudioClipData m_sfxShopClose = default;
        [SerializeField] private AudioClipData m_sfxShopBuyItem = default;

        /// <summary>
        /// Clips for a challenge that was completed or failed.
        /// </summary>
        [SerializeField] private AudioClipData m_sfxCompleteChallenge = default;
        [SerializeField] private AudioClipData m_sfxFailChallenge = default;

        /// <summary>
        /// Clip for the medal animation at the end of a dungeon.
        /// </summary>
        [SerializeField] private AudioClipData m_sfxEndOfDungeonAnimateMedal = default;

        /// <summary>
        /// Clips for starting and finishing a HUD objective, exposed below under HUD Objectives.
        /// </summary>
        [SerializeField] private AudioClipData m_sfxStartObjective = default;
        [SerializeField] private AudioClipData m_sfxFinishObjective = default;

        // Static properties =================================================================

        /// <summary>
        /// Letter sound of a dialogue which is revealed by typewriter effect
        /// </summary>
        public static AudioClipData SfxShowDialogueLetter => Instance?.m_sfxShowDialogueLetter;

        /// <summary>
        /// Each accessor follows the same pattern as SfxShowDialogueLetter: it reads the matching
        /// field from Instance, or yields null when no Instance is set.
        /// </summary>
        public static AudioClipData SfxSwitchSpellPreset => Instance?.m_sfxSwitchSpellPreset;
        public static AudioClipData SfxSwitchActiveWildcardSpell => Instance?.m_sfxSwitchActiveWildcardSpell;
        public static AudioClipData SfxOpenSmartphone => Instance?.m_sfxOpenSmartphone;
        public static AudioClipData SfxCloseSmartphone => Instance?.m_sfxCloseSmartphone;
        public static AudioClipData SfxOpenSmartphoneApp => Instance?.m_sfxOpenSmartphoneApp;
        public static AudioClipData SfxCloseSmartphoneApp => Instance?.m_sfxCloseSmartphoneApp;
        public static AudioClipData SfxPresetEditorIgnoreSpell => Instance?.m_sfxPresetEditorIgnoreSpell;
        public static AudioClipData SfxPresetEditorUnignoreSpell => Instance?.m_sfxPresetEditorUnignoreSpell;
        
        public static AudioClipData SfxShopOpen => Instance?.m_sfxShopOpen;
        public static AudioClipData SfxShopClose => Instance?.m_sfxShopClose;
        public static AudioClipData SfxShopBuyItem => Instance?.m_sfxShopBuyItem;

        public static AudioClipData SfxCompleteChallenge => Instance?.m_sfxCompleteChallenge;
        public static AudioClipData SfxFailChallenge => Instance?.m_sfxFailChallenge;

        public static AudioClipData SfxEndOfDungeonAnimateMedal => Instance?.m_sfxEndOfDungeonAnimateMedal;

        // HUD Objectives =================================================================

        /// <summary>
        /// sfx audio clip when objective is started
        /// </summary>
        public static AudioClipData SfxStartObjective => Instance?.m_sfxStartObjective;

        /// <summary>
        /// sfx audio clip when objective is finished
        /// </summary>
        public static AudioClipData SfxFinishObjective => Instance?.m_sfxFinishObjective;
    }
}
