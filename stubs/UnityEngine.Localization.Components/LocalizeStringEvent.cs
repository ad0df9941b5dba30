// Stand-in for LocalizeStringEvent of Unity's Localization package (not available here): the component that puts a
// localized string into a text: given a string, or refreshed, it sends the string's text to OnUpdateString (wired in
// the scene).
using UnityEngine.Events;

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private UnityEvent<string> m_UpdateString = new UnityEvent<string>();

        public UnityEvent<string> OnUpdateString
        {
            get { return m_UpdateString; }
        }

        public LocalizedString StringReference
        {
            get { return m_StringReference; }
            set
            {
                m_StringReference = value;
                RefreshString();
            }
        }

        public void RefreshString()
        {
            m_UpdateString.Invoke(m_StringReference.GetLocalizedString());
        }
    }
}
