using System.Collections.Generic;
using ELLEDEX.Audio;
using UnityEngine;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// What a shop sells, in categories, with its title and the sounds of opening and closing it.
    /// </summary>
    public class ShopAssortment : ScriptableObject
    {
        [SerializeField]
        private string m_strTitle = "";
        [SerializeField]
        private List<ShopCategory> m_liShopCategories = new List<ShopCategory>();
        [SerializeField]
        private AudioClipData m_openSfxOverride = new AudioClipData();
        [SerializeField]
        private AudioClipData m_closeSfxOverride = new AudioClipData();

        /// <summary>
        /// The object in the world that offers the assortment while the shop is open.
        /// </summary>
        [System.NonSerialized]
        public GameObject m_goShopObject;

        public List<ShopCategory> liShopCategories
        {
            get { return m_liShopCategories; }
        }

        /// <summary>
        /// Played instead of the UI's sound when the shop opens, if it has a clip.
        /// </summary>
        public AudioClipData OpenSfxOverride
        {
            get { return m_openSfxOverride; }
        }

        public AudioClipData CloseSfxOverride
        {
            get { return m_closeSfxOverride; }
        }

        public string strGetTitle()
        {
            return m_strTitle;
        }
    }
}
