using System;
using UnityEngine;
using UnityEngine.Events;

namespace ELLEDEX.Shop
{
    /// <summary>
    /// Something that happens in the world when an item is bought; its listeners get the buyer's object.
    /// </summary>
    [Serializable]
    public class ShopPurchaseEvent
    {
        [SerializeField]
        private UnityEvent<GameObject> m_onActivated = new UnityEvent<GameObject>();

        public void OnActivation(GameObject _goActivator, GameObject _goTarget)
        {
            m_onActivated.Invoke(_goActivator);
        }
    }
}
