using ELLEDEX.Shop;
using UnityEngine;

namespace ELLEDEX.DialogueSystem
{
    /// <summary>
    /// Sits on a speaker and opens its shop when a certain dialogue of it has been read.
    /// </summary>
    public class DialogueShopOpener : MonoBehaviour
    {
        [SerializeField]
        private Dialogue_SO m_openShopDialogueSO = null;

        [SerializeField]
        private ShopAssortment m_shopAssortment = null;

        /// <summary>
        /// Opens the shop for _goInteractor if _dialogueSO is the dialogue that opens it, and tells whether it did.
        /// </summary>
        public bool bTryOpenShopAfterDialogue(Dialogue_SO _dialogueSO, GameObject _goInteractor)
        {
            if (_dialogueSO != m_openShopDialogueSO)
            {
                return false;
            }
            ShopManager.Instance.OpenShop(_goInteractor, gameObject, m_shopAssortment);
            return true;
        }
    }
}
