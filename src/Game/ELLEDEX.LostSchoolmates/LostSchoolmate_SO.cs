using UnityEngine;

namespace ELLEDEX.LostSchoolmates
{
    /// <summary>
    /// A schoolmate lost in the dungeon, whom the player can rescue; a milestone database knows it by its guid.
    /// </summary>
    public class LostSchoolmate_SO : ScriptableObject
    {
        /// <summary>
        /// Set on the asset. Two schoolmates sharing a guid cannot be told apart by it.
        /// </summary>
        [SerializeField]
        private string m_strGuid = "";

        public string strGuid
        {
            get { return m_strGuid; }
        }
    }
}
