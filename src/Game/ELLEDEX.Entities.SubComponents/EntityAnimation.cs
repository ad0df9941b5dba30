using System.Collections.Generic;

namespace ELLEDEX.Entities.SubComponents
{
    /// <summary>
    /// The entity's animation: the parameters of its animator, by their ids (Animator.StringToHash).
    /// </summary>
    public class EntityAnimation : EntitySubComponent
    {
        private readonly Dictionary<int, bool> m_dictBoolParameters = new Dictionary<int, bool>();

        public void SetBool(int _iParameterId, bool _bValue)
        {
            m_dictBoolParameters[_iParameterId] = _bValue;
        }
    }
}
