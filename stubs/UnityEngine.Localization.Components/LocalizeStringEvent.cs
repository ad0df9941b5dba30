// Stand-in for LocalizeStringEvent of Unity's Localization package (not available here): the component that puts a
// localized string into a text: given a string, it sends the string's text to OnUpdateString (wired in the scene).
using UnityEngine.Events;

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] private UnityEvent<string> m_UpdateString = new UnityEvent<string>();

        public UnityEvent<string> OnUpdateString
        {
            get { return m_UpdateString; }
        }

        public LocalizedString StringReference
        {
            set { m_UpdateString.Invoke(value.GetLocalizedString()); }
        }
    }
}
