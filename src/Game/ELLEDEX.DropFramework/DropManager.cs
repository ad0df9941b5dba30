using LB_Utility.Singletons;

namespace ELLEDEX.DropFramework
{
    /// <summary>
    /// Hands out the drops of the dungeon's rooms, predetermined by the seed: drawn one after the other, from the first
    /// again after ResetPredeterminedDrops.
    /// </summary>
    public class DropManager : MonoBehaviourSingleton<DropManager>
    {
        private System.Random m_predeterminedDrops = null;

        private void Awake()
        {
            CreateInstance();
        }

        public void ResetPredeterminedDrops()
        {
            m_predeterminedDrops = null;
        }

        /// <summary>
        /// The next predetermined drop of the seed: an amount of currency from 1 to 10.
        /// </summary>
        internal int iNextPredeterminedDrop(int _iSeed)
        {
            m_predeterminedDrops ??= new System.Random(_iSeed);
            return m_predeterminedDrops.Next(1, 11);
        }
    }
}
