// Stand-in for UnityEngine.Transform and RectTransform (Unity is not available here): the hierarchy with parent,
// children and sibling index, and the pose (position and rotation, local and in the world; the local scale is only
// kept) that src moves, and the rectangles of UI objects; there is no rendering.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The space a rotation is given in.
    /// </summary>
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        private readonly List<Transform> m_liChildren = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 position
        {
            // Only the parents' rotation and position apply; Unity also applies their scale, which
            // is ignored here.
            get { return m_parent == null ? m_LocalPosition : m_parent.position + m_parent.rotation * m_LocalPosition; }
            set { m_LocalPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_LocalRotation : m_parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        /// <summary>
        /// The object's z axis in the world.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>
        /// A direction (with its length) from the object's space into the world's; there is no scale.
        /// </summary>
        public Vector3 TransformVector(float _fX, float _fY, float _fZ)
        {
            return rotation * new Vector3(_fX, _fY, _fZ);
        }

        /// <summary>
        /// The object's y axis in the world.
        /// </summary>
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        /// <summary>
        /// Rotates by _vEulers degrees (z, then x, then y) around the object's own axes or the world's.
        /// </summary>
        public void Rotate(Vector3 _vEulers, Space _eRelativeTo = Space.Self)
        {
            Quaternion qRotation = Quaternion.Euler(_vEulers);
            if (_eRelativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * qRotation;
            }
            else
            {
                rotation = qRotation * rotation;
            }
        }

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
            Vector3 vPosition = position;
            Quaternion qRotation = rotation;
            Detach();
            m_parent = _parent;
            if (_bWorldPositionStays)
            {
                position = vPosition;
                rotation = qRotation;
            }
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
            _replacement.m_LocalPosition = m_LocalPosition;
            _replacement.m_LocalRotation = m_LocalRotation;
            _replacement.m_LocalScale = m_LocalScale;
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
        [SerializeField] private Vector2 m_AnchoredPosition;
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        /// <summary>
        /// Where the lower left corner is anchored in the parent, as fractions of its size.
        /// </summary>
        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        /// <summary>
        /// Where the upper right corner is anchored in the parent, as fractions of its size.
        /// </summary>
        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        /// <summary>
        /// The size minus the distance between the anchors.
        /// </summary>
        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// The rectangle in the object's own space, around its pivot in the middle: a root canvas fills the screen, any
        /// other object is its size delta plus the stretch between its anchors in the parent's rectangle.
        /// </summary>
        public Rect rect
        {
            get
            {
                Vector2 v2Size = new Vector2(Screen.width, Screen.height);
                if (!bIsRootCanvas)
                {
                    Vector2 v2ParentSize = parent is RectTransform rtParent ? rtParent.rect.size : Vector2.zero;
                    v2Size = m_SizeDelta + (m_AnchorMax - m_AnchorMin) * v2ParentSize;
                }
                // The pivot is always the middle here; Unity's RectTransform has a pivot that can
                // be set.
                return new Rect(v2Size * -0.5f, v2Size);
            }
        }

        /// <summary>
        /// A canvas under no other canvas fills the screen.
        /// </summary>
        private bool bIsRootCanvas
        {
            get { return GetComponent<Canvas>() != null && (parent == null || parent.GetComponentInParent<Canvas>() == null); }
        }

        /// <summary>
        /// Where the middle of the rectangle (its pivot) is on the screen, in pixels.
        /// </summary>
        internal Vector2 v2ScreenCenter
        {
            get
            {
                if (bIsRootCanvas || !(parent is RectTransform rtParent))
                {
                    return bIsRootCanvas ? new Vector2(Screen.width / 2f, Screen.height / 2f) : m_AnchoredPosition;
                }
                Vector2 v2AnchorCenter = (m_AnchorMin + m_AnchorMax) * 0.5f - new Vector2(0.5f, 0.5f);
                return rtParent.v2ScreenCenter + v2AnchorCenter * rtParent.rect.size + m_AnchoredPosition;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in the rectangle's own space, around its pivot; on a screen-space canvas _camera is null.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform _rect, Vector2 _v2ScreenPoint, Camera _camera, out Vector2 _v2LocalPoint)
        {
            // The camera is ignored and the result is always true; Unity returns false when the
            // point's ray misses the rectangle's plane.
            _v2LocalPoint = _v2ScreenPoint - _rect.v2ScreenCenter;
            return true;
        }
    }

    /// <summary>
    /// A rectangle by its lower left corner and its size.
    /// </summary>
    public struct Rect
    {
        public Vector2 position;
        public Vector2 size;

        public float width
        {
            get { return size.x; }
        }

        public float height
        {
            get { return size.y; }
        }

        public Rect(Vector2 _v2Position, Vector2 _v2Size)
        {
            position = _v2Position;
            size = _v2Size;
        }
    }
}
