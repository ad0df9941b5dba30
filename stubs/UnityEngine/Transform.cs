// Stand-in for UnityEngine.Transform and RectTransform (Unity is not available here): the hierarchy with parent,
// children and sibling index; positions are not modelled, there is no rendering.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        private readonly List<Transform> m_liChildren = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_liChildren).GetEnumerator();
        }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        public void SetParent(Transform _parent, bool _bWorldPositionStays)
        {
            if (ReferenceEquals(m_parent, _parent))
            {
                return;
            }
            Detach();
            m_parent = _parent;
            if (_parent != null)
            {
                _parent.m_liChildren.Add(this);
            }
            else
            {
                Engine.AddRoot(gameObject);
            }
            Engine.SyncHierarchy(gameObject);
        }

        internal void Detach()
        {
            if (m_parent != null)
            {
                m_parent.m_liChildren.Remove(this);
            }
            else
            {
                Engine.RemoveRoot(gameObject);
            }
            m_parent = null;
        }

        private List<Transform> liSiblings
        {
            get { return m_parent != null ? m_parent.m_liChildren : Engine.RootTransforms(); }
        }

        public int GetSiblingIndex()
        {
            return liSiblings.IndexOf(this);
        }

        public void SetSiblingIndex(int _iIndex)
        {
            if (m_parent == null)
            {
                Engine.MoveRoot(gameObject, _iIndex);
                return;
            }
            List<Transform> liSiblingList = m_parent.m_liChildren;
            liSiblingList.Remove(this);
            liSiblingList.Insert(Mathf.Clamp(_iIndex, 0, liSiblingList.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string _strName)
        {
            Transform current = this;
            foreach (string strPart in _strName.Split('/'))
            {
                current = current.m_liChildren.Find(_child => _child.name == strPart);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        internal void ReplaceWith(Transform _replacement)
        {
            _replacement.m_gameObject = gameObject;
            _replacement.m_parent = m_parent;
            _replacement.m_liChildren.AddRange(m_liChildren);
            foreach (Transform child in m_liChildren)
            {
                child.m_parent = _replacement;
            }
            if (m_parent != null)
            {
                m_parent.m_liChildren[m_parent.m_liChildren.IndexOf(this)] = _replacement;
            }
            gameObject.m_liComponents[0] = _replacement;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
