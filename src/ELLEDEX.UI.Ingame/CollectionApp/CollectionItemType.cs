/*
 * Lists the kinds of collection items, and declares optional extra info for an item:
 * bShowOptionalInfo decides whether it shows, strInfoText gives its text and BackgroundColor its
 * colour.
 */
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public enum CollectionItemType
    {
        UtilitySpell,
        OffensiveSpell,
        Artifact,
        Consumable,
        Creature,
        Boss,
        Object,
        Character
    }
}

namespace ELLEDEX.UI.Ingame.CollectionApp
{
    public interface IOptionalCollectionItemInfo
    {
        Color BackgroundColor { get; }
        bool bShowOptionalInfo();
        string strInfoText();
    }
}
