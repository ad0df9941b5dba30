/*
 * Shows one or more input hints next to a fill image for hold progress, which Awake resets to
 * empty. SetData shows one hint per given action and hides the rest. When more actions arrive than
 * hints exist, it grows the hint array by instantiating the prefab under the parent.
 */
using System;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core.InputHints;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class InputHintTooltip : MonoBehaviour
    {
        [SerializeField] private UIInputHint p_inputHint = null;
        [SerializeField] private Image m_imgHoldProgress = null;
        [SerializeField] private RectTransform m_rtInputHintParent = null;
        [SerializeField] private UIInputHint[] m_arInputHints = null;

        /// <summary>
        /// Current hint count, including hints added at runtime by SetData.
        /// </summary>
        internal int iInputHints => m_arInputHints.Length;

        private void Awake()
        {
            SetHoldProgress(0);
        }

        internal void SetData(params UIInputHintDataSO[] _arInputHintDatas)
        {
            // Runs to the larger of the two lengths so surplus hints get hidden and missing ones
            // get created. Example: 3 datas with 2 hints creates a third hint; a later call with 1
            // data shows hint 0 and hides hints 1 and 2.
            for (int i = 0, iCount = Math.Max(_arInputHintDatas.Length, m_arInputHints.Length); i < iCount; i++)
            {
                bool bShouldBeVisible = _arInputHintDatas.Length > i;
                UIInputHint inputHint = GetInputHint(i);

                if (bShouldBeVisible)
                {
                    inputHint.SetAction(_arInputHintDatas[i]);
                }
                
                inputHint.gameObject.SetActive(bShouldBeVisible);
            }
        }

        /// <summary>
        /// SetData asks for indices in ascending order, so a missing index is always exactly one
        /// past the end, and growing by one slot each time is enough.
        /// </summary>
        private UIInputHint GetInputHint(int _iIndex)
        {
            if (m_arInputHints.Length > _iIndex)
            {
                return m_arInputHints[_iIndex];
            }
            
            // no pooling necessary, as it's really unlikely that we will need more than 1 input hint during gameplay, but be safe anyway, 
            // Array.Resize could potentially lead to expensive allocations
            Array.Resize(ref m_arInputHints, m_arInputHints.Length + 1);
            
            int iIndex = m_arInputHints.Length - 1;
            m_arInputHints[iIndex] = Instantiate(p_inputHint, m_rtInputHintParent);
            return m_arInputHints[iIndex];
        }

        /// <summary>
        /// Writes the fill amount directly; no clamping is done here.
        /// </summary>
        internal void SetHoldProgress(float _fProgress)
        {
            m_imgHoldProgress.fillAmount = _fProgress;
        }
    }
}
