/*
 * Bit flags, one per in-game HUD canvas, plus named combinations. All is ~None, which sets every
 * bit, so All & ~Resources keeps every canvas except Resources.
 */
using System;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    [Flags]
    public enum IngameHUDCanvasFlags
    {
        None = 0,
        PlayerHUD1 = 1 << 0,
        PlayerHUD2 = 1 << 1,
        MiniMap = 1 << 2,
        Challenges = 1 << 3,
        Combat = 1 << 4,
        Interaction = 1 << 5,
        PlayerHealth = 1 << 6,
        Resources = 1 << 7,
        StoryObjectives = 1 << 8,
        EntityHealth = 1 << 9,

        /// <summary>
        /// Composites are OR-ed from single bits; for example, PlayerHUDs is 1 | 2 | 4 = 7.
        /// </summary>
        PlayerHUDs = PlayerHUD1 | PlayerHUD2 | MiniMap,
        Player1 = PlayerHUD1,
        Player2 = PlayerHUD2,
        StorySequenceResourceOverride = Resources,

        Dungeon = Challenges,
        StorySequence = PlayerHUDs | PlayerHealth | Resources,
        Tutorial = PlayerHUDs | PlayerHealth | Resources,
        All = ~None
    }
}
