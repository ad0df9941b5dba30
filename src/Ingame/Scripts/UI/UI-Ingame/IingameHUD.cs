using System;
using Camera.Ingame;
using DA_Assets.Shared.Extensions;
using DA_Assets.Tween;
using DA_Assets.Tween.Enums.Base;
using DataConditions.FlagConditions;
using DialogueSystem;
using DialogueSystem.Playback;
using Entitysystem;
using Entitysystem.DataComponents;
using WelroRix.Unity;
using WelroRix.Singletons;
using ELLEDEX.Audio;
using ELLEDEX.Audio.CoreAudio;
using ELLEDEX.GameState;
using ELLEDEX.Interactions;
using ELLEDEX.Sequences;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.AchievementApp;
using ELLEDEX.UI.Ingame.CollectionApp;
using ELLEDEX.UI.Ingame.Dungeon;
using ELLEDEX.UI.Ingame.Environment;
using ELLEDEX.UI.Ingame.Highlight;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.UI.Ingame.SmartTooltips;
using ELLEDEX.UI.Ingame.SpellSelection;
using UDBHandling;
using UDBHandling.Flags;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Random = UnityEngine.Random;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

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

        PlayerHUDs = PlayerHUD1 | PlayerHUD2 | MiniMap,

        Dungeon = Challenges,
        StorySequence = PlayerHUDs | PlayerHealth | Resources,
        Tutorial = PlayerHUDs | PlayerHealth | Resources,
        All = ~None
    }
}
