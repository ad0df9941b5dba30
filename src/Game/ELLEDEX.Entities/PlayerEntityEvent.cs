using ELLEDEX.Consumables;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities.Spells;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// Base of the events about the entity of one player, sent through UnityEventManager&lt;PlayerEntityEvent&gt;.
    /// </summary>
    public class PlayerEntityEvent
    {
        public Entity m_entitySender;
        public int m_iRePlayer;
    }

    /// <summary>
    /// The player of m_entityController took control of m_entitySender.
    /// </summary>
    public class PlayerPossessionEvent : PlayerEntityEvent
    {
        public PlayerEntityController m_entityController;
    }

    /// <summary>
    /// The player took control of m_entitySender for a while (e.g. a transformation) without giving up its own entity;
    /// when the while ends, m_entitySender is its own entity again.
    /// </summary>
    public class PlayerOverridePossessionEvent : PlayerEntityEvent
    {
    }

    /// <summary>
    /// The consumable the player holds changed to m_consumable (null: none); m_bOnPossession when it comes with a
    /// possession, m_bIsInActiveSpellPreset when the preset in use shows it.
    /// </summary>
    public class PlayerHeldConsumableChangedEvent : PlayerEntityEvent
    {
        public Consumable m_consumable;
        public bool m_bOnPossession;
        public bool m_bIsInActiveSpellPreset;
    }

    /// <summary>
    /// Whether the consumable the player holds can be used where the player is changed.
    /// </summary>
    public class PlayerHeldConsumableUsableStateChangedEvent : PlayerEntityEvent
    {
        public PlayerConsumableData m_consumableData;
    }

    /// <summary>
    /// The player drew (m_bWandActive) or put away its wand; with the wand out the player fights.
    /// </summary>
    public class PlayerToggleWandEvent : PlayerEntityEvent
    {
        public bool m_bWandActive;
    }

    /// <summary>
    /// The spell preset the player uses changed: its own active preset, or the override preset of a transformation.
    /// </summary>
    public class ActiveSpellPresetChangedEvent : PlayerEntityEvent
    {
        public PlayerSpellData m_playerSpellData;
        public bool m_bTriggeredByPlayerInput;
        public bool m_bUseOverrideSpellPreset;
    }

    /// <summary>
    /// The player learned a spell; it went into an empty slot of m_arSpellPresets or to the extra spells.
    /// </summary>
    public class PlayerUnlockedSpellEvent : PlayerEntityEvent
    {
        public SpellSelectionPreset[] m_arSpellPresets;
        public PlayerSpellData m_spellData;
    }

    /// <summary>
    /// The player switched its active extra spell by m_iScrollDirection; m_bInstantUiUpdate when it is not animated.
    /// </summary>
    public class PlayerActiveWildcardSpellChangedEvent : PlayerEntityEvent
    {
        public PlayerSpellData m_spellData;
        public int m_iScrollDirection;
        public bool m_bInstantUiUpdate;
    }

    /// <summary>
    /// How the player targets changed (e.g. a target is locked).
    /// </summary>
    public class PlayerTargetingDataChangedEvent : PlayerEntityEvent
    {
        public PlayerTargetingData m_targetingData;
    }
}
