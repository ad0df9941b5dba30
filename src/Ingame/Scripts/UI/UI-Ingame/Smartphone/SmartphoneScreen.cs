using DA_Assets.Tween;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.Smartphone.Collection;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using WelroRix.Unity;
using WelroRix.Singletons;
using ELLEDEX.Audio;
using ELLEDEX.Audio.CoreAudio;
using ELLEDEX.UI.Ingame.Smartphone.Pursuit;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    public enum SmartphoneApp
    {
        None = 0,
        SpellOrganizer,
        Map,
        PursuitTracker,
        Collection,
        Faction,
        Achievements
    }
}
