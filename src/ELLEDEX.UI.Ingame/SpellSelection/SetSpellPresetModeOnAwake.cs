/*
 * Declares a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class SetSpellPresetModeOnAwake : MonoBehaviour
    {
    }
}
