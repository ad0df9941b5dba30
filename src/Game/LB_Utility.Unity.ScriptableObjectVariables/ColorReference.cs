using System;
using UnityEngine;

namespace LB_Utility.Unity.ScriptableObjectVariables
{
    /// <summary>
    /// A colour set in an asset, either as a constant or as a shared colour variable asset.
    /// </summary>
    [Serializable]
    public class ColorReference
    {
        [SerializeField]
        private bool m_bUseConstant = true;

        [SerializeField]
        private Color m_constantValue = Color.white;

        [SerializeField]
        private ColorVariable_SO m_variable = null;

        public static implicit operator Color(ColorReference _reference)
        {
            return _reference.m_bUseConstant ? _reference.m_constantValue : _reference.m_variable.RuntimeValue;
        }
    }
}
