using System;
using LB_Utility.Unity.ScriptableObjectVariables;
using UnityEngine;

namespace ELLEDEX.StatTrackingSystem.EventListener
{
    /// <summary>
    /// A float set in the scene, either as a constant or as a shared float variable asset.
    /// </summary>
    [Serializable]
    public class FloatReference
    {
        [SerializeField]
        private bool m_bUseConstant = true;

        [SerializeField]
        private float m_fConstantValue = 0f;

        [SerializeField]
        private FloatVariable_SO m_variable = null;

        public float fValue
        {
            get { return m_bUseConstant ? m_fConstantValue : m_variable.RuntimeValue; }
        }

        public static implicit operator float(FloatReference _reference)
        {
            return _reference.fValue;
        }
    }
}
