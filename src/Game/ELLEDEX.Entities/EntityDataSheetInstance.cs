using LB_Utility.Unity;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The current values of one entity, made from its data sheet.
    /// </summary>
    public class EntityDataSheetInstance
    {
        private readonly EntityDataSheet m_dataSheet;

        public EntityDataSheetInstance(EntityDataSheet _dataSheet)
        {
            m_dataSheet = _dataSheet;
        }

        public float fHealth
        {
            get; set;
        }

        public float fMaxHealth
        {
            get; set;
        }

        /// <summary>
        /// Whether the entity fights at a player's side.
        /// </summary>
        public bool bIsCompanion
        {
            get; set;
        }

        public AssetReferenceT<UIDisplayDataContainer_SO> UIDisplayDataRef
        {
            get { return m_dataSheet.UIDisplayDataRef; }
        }
    }
}
