using Coffee.UIEffects;
using WelroRix.Unity;
using ELLEDEX.Achievements;
using ELLEDEX.Collection;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core.CustomControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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
