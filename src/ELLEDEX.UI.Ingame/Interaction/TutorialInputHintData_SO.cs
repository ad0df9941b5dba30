/*
 * Asset describing one tutorial input hint. It holds the hint's guid, localized text and story
 * state, and whether it hides in combat. It also holds action-modifier pairs for the default
 * keyboard-and-mouse, mouse-movement and joystick layouts, plus condition lists for showing and
 * hiding the hint. TutorialInputHint reads these through read-only properties and calls the
 * relevance and condition checks while it updates.
 */
#nullable enable
using System;
using LB_Utility.Unity;
using ELLEDEX.Entities;
using ELLEDEX.Entities.DataConditions;
using ELLEDEX.Loca;
using ELLEDEX.World.Story;
using NullSave;
using Rewired;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.Interaction {
    [CreateAssetMenu(fileName = "TutorialInputHint_INPUT", menuName = "Input/TutorialInputHint")]
    public class TutorialInputHintData_SO : ScriptableObject, IAssetGuidProvider {
        /// <summary>
        /// One glyph entry: a Rewired action id, which the inspector restricts to the RewiredConsts
        /// action list, plus the modifiers that are passed to ReIconedImageAction.SetAction.
        /// </summary>
        [Serializable]
        public struct RewiredActionModifierPair {
            [ActionIdProperty(typeof(RewiredConsts.Actions))]
            public int m_iActionId;
            public ReIconedModifiers m_eModifiers;
        }

        /// <summary>
        /// Guid under which the hint is recorded as completed in the progression save. It is
        /// writable through strGuid.
        /// </summary>
        [SerializeField] private string m_strGuid = null!;
        [SerializeField] private bool m_bHideInCombat;
        [SerializeField] private RewiredActionModifierPair[] m_arMkDefaultInputs = null!;
        [SerializeField] private RewiredActionModifierPair[] m_arMkMouseMovementInputs = null!;
        [SerializeField] private RewiredActionModifierPair[] m_arJoystickInputs = null!;
        [SerializeField] private CustomLocalizedString m_inputText = null!;

        [SerializeField] private StoryStateHandler.StoryState m_eRelevantInStoryState;
        [SerializeField] private EntityAndProgressionConditionList m_showConditions = null!;
        [SerializeField] private EntityAndProgressionConditionList m_hideConditions = null!;

        public bool bHideInCombat => m_bHideInCombat;
        
        public RewiredActionModifierPair[] arMkDefaultInputs => m_arMkDefaultInputs;
        
        public RewiredActionModifierPair[] arMkMouseMovementInputs => m_arMkMouseMovementInputs;
        
        public RewiredActionModifierPair[] arJoystickInputs => m_arJoystickInputs;
        
        public StoryStateHandler.StoryState eRelevantInStoryState => m_eRelevantInStoryState;
        public CustomLocalizedString InputText => m_inputText;
        public EntityAndProgressionConditionList ShowConditions => m_showConditions;
        public EntityAndProgressionConditionList HideConditions => m_hideConditions;

        public string strGuid {
            get => m_strGuid;
            set => m_strGuid = value;
        }

        /// <summary>
        /// Compares enum values by their order. For example, a hint set for the third story state
        /// is relevant while the active state is the first, second or third, and no longer relevant
        /// once it passes the third.
        /// </summary>
        public bool bIsRelevantNowOrWillBe() {
            // Active Story State is relevant and any future stories are relevant.
            return StoryStateHandler.ActiveStoryState.eStoryState <= m_eRelevantInStoryState;
        }

        public bool bShouldShow(Entity _checkEntity) {
            // A null condition list counts as met, here and in bShouldHide.
            return m_showConditions == null || m_showConditions.bConditionsMet(_checkEntity);
        }

        public bool bShouldHide(Entity _checkEntity) {
            return m_hideConditions == null || m_hideConditions.bConditionsMet(_checkEntity);
        }
    }
}
