// Stand-in for LocalizeStringEvent of Unity's Localization package (not available here): the component that puts a
// localized string into a text. The components in the build only hold it, so it has no members.
using UnityEngine;

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
    }
}
