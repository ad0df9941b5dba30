using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// A button of the game's UI that carries the text of its tooltip (no tooltip is shown over the screens that set
    /// one here).
    /// </summary>
    public class UIButton : Button
    {
        private string m_strTooltip = "";

        public void SetTooltip(string _strTooltip)
        {
            m_strTooltip = _strTooltip;
        }
    }
}
