using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.PlayerHealth
{
	/// <summary>
	/// Container to distribute representation of health with several fragments,
	/// taking empty or half fragments into account.
	/// </summary>
	public class PlayerHealthFragmentContainer : MonoBehaviour
	{
		[SerializeField]
		private Image[] m_arFragments;
		
		internal int iFragmentCount => m_arFragments.Length; 

		/// <summary>
		/// Each call picks up the running index where the previous container stopped, so fragments
		/// light up across all containers in order; e.g. health 5 over two 3-fragment containers
		/// shows 3, then 2.
		/// </summary>
		internal void UpdateFragments(int _iHealthValue, ref int r_iTotalFragmentIndex)
		{
			// Progress of fragment display through health of all containers.
			for (int i = 0; i < iFragmentCount; ++i)
			{
				// Do the next fragment need to be displayed?
				bool bDisplayFragment = r_iTotalFragmentIndex < _iHealthValue;

				m_arFragments[i].gameObject.SetActive(bDisplayFragment);
				++r_iTotalFragmentIndex;
			}
		}
	}
}
