using ELLEDEX.CharacterCreation.Character;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.CharacterCreation.Items
{
    /// <summary>
    /// A variant of a customization piece (e.g. a hat in one colour), with its name and an icon for each body type.
    /// </summary>
    public class CharacterCustomizationItemVariant_SO : ScriptableObject
    {
        [SerializeField]
        private string m_strDisplayName = "";

        /// <summary>
        /// The icon for each body type, in the order of BodyType.
        /// </summary>
        [SerializeField]
        private AssetReferenceSprite[] m_arIconRefs = new AssetReferenceSprite[0];

        public string strDisplayName
        {
            get { return m_strDisplayName; }
        }

        public AssetReferenceSprite GetIconRef(BodyType _eBodyType)
        {
            return m_arIconRefs[(int)_eBodyType];
        }
    }
}
