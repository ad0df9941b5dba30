using Coffee.UIEffects;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Microsoft.Extensions.Logging.Abstractions;
using ELLEDEX.PlayerSpellSystem;
using ELLEDEX.UI.Core;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public enum PresetEditorSlotType
    {
        Spell1 = 0,
        Spell2 = 1,
        ExtraSpell = 2,
        Consumable = 3
    }
}
