// Stand-in for TextMesh Pro's UI text (the package is not available here): the text that the start's `show` prints.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
