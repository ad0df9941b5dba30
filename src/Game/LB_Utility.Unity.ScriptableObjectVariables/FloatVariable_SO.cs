using UnityEngine;

namespace LB_Utility.Unity.ScriptableObjectVariables
{
    /// <summary>
    /// A number kept as an asset, so that several components share one value.
    /// </summary>
    [CreateAssetMenu]
    public class FloatVariable_SO : ScriptableObject
    {
        [SerializeField]
        private float m_fValue = 0f;

        public float RuntimeValue
        {
            get { return m_fValue; }
        }
    }
}
