using UnityEngine;

namespace LB_Utility.Unity.ScriptableObjectVariables
{
    /// <summary>
    /// A colour kept as an asset, so that several components share one value.
    /// </summary>
    [CreateAssetMenu]
    public class ColorVariable_SO : ScriptableObject
    {
        [SerializeField]
        private Color m_value = Color.white;

        public Color RuntimeValue
        {
            get { return m_value; }
        }
    }
}
