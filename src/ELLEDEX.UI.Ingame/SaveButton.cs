/*
 * Gives a UI button a parameterless hook that saves progression through the save manager.
 */
using ELLEDEX.SaveLoad;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public class SaveButton : MonoBehaviour
    {
        public void SaveGameState()
        {
            SaveLoadManager.Instance.SaveProgressionToStorage();
        }
    }
}
