using LB_Utility.Singletons;

namespace ELLEDEX.UI.Core.BuildInfoDisplay
{
    /// <summary>
    /// The build's information in a corner of the screen; other UI can switch it off.
    /// </summary>
    public class BuildInfoDisplay : MonoBehaviourSingleton<BuildInfoDisplay>
    {
        private void Awake()
        {
            CreateInstance();
        }

        public void SetActiveExternal(bool _bActive)
        {
            gameObject.SetActive(_bActive);
        }
    }
}
