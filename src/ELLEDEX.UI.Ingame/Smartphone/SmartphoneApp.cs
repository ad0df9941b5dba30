
/*
 * Identifies smartphone apps, with None (value 0) meaning no app.
 */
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
