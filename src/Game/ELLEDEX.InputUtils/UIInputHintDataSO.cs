using Rewired;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// An input that the UI asks for and shows as a hint: the Rewired action and how long it is held when the UI wants a
    /// hold. Cast to int it is the action id.
    /// </summary>
    [CreateAssetMenu]
    public class UIInputHintDataSO : ScriptableObject
    {
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
        private int m_iActionId = 0;

        [SerializeField]
        private float m_fHoldInputDuration = 0.5f;

        public float fGetHoldInputDuration()
        {
            return m_fHoldInputDuration;
        }

        public static explicit operator int(UIInputHintDataSO _inputHintDataSO)
        {
            return _inputHintDataSO.m_iActionId;
        }
    }
}
