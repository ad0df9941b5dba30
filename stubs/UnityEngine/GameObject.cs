// Stand-in for UnityEngine.GameObject (Unity is not available here): components, active state and the lookups
// GetComponent(s), InChildren and InParent, with AddComponent adding what [RequireComponent] asks for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_liComponents = new List<Component>();
        internal bool m_bActiveSelf = true;
        internal bool m_bDontDestroyOnLoad;
        private string m_strName;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _strName, params Type[] _arComponents)
        {
            m_strName = _strName;
            bool bRect = Array.IndexOf(_arComponents, typeof(RectTransform)) >= 0;
            Transform transform = bRect ? new RectTransform() : new Transform();
            transform.m_gameObject = this;
            m_liComponents.Add(transform);
            Engine.RegisterGameObject(this);
            foreach (Type type in _arComponents)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        internal override string GetName() { return m_strName; }
        internal override void SetName(string _strName) { m_strName = _strName ?? ""; }

        public Transform transform
        {
            get { return (Transform)m_liComponents[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_bActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_bActiveSelf || m_bDestroyed)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// The layer the object is on (0 to 31), which physics queries filter by.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value)
            {
                return;
            }
            m_bActiveSelf = value;
            if (!value)
            {
                Engine.StopCoroutinesBelow(this);
            }
            Engine.SyncHierarchy(this);
        }

        #region AddComponent

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            foreach (RequireComponent require in _type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = AddComponentWithoutRequirements(_type);
            Engine.Sync(component);
            return component;
        }

        internal Component AddComponentWithoutRequirements(Type _type)
        {
            if (typeof(Transform).IsAssignableFrom(_type))
            {
                if (_type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    transform.ReplaceWith(new RectTransform());
                }
                return transform;
            }
            Component component = (Component)Engine.CreateObject(_type);
            component.m_gameObject = this;
            m_liComponents.Add(component);
            Engine.RegisterComponent(component);
            return component;
        }

        #endregion

        #region GetComponent

        public T GetComponent<T>()
        {
            foreach (Component component in m_liComponents)
            {
                if (component is T t && !component.m_bDestroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component component in m_liComponents)
            {
                if (_type.IsInstanceOfType(component) && !component.m_bDestroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T _component)
        {
            _component = GetComponent<T>();
            return _component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> liResult = new List<T>();
            GetComponents(liResult);
            return liResult.ToArray();
        }

        public void GetComponents<T>(List<T> _liResults)
        {
            _liResults.Clear();
            foreach (Component component in m_liComponents)
            {
                if (component is T t && !component.m_bDestroyed)
                {
                    _liResults.Add(t);
                }
            }
        }

        public T GetComponentInChildren<T>(bool _bIncludeInactive = false)
        {
            T[] arFound = GetComponentsInChildren<T>(_bIncludeInactive);
            return arFound.Length > 0 ? arFound[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool _bIncludeInactive = false)
        {
            List<T> liResult = new List<T>();
            CollectInChildren(this, _bIncludeInactive, liResult);
            return liResult.ToArray();
        }

        private static void CollectInChildren<T>(GameObject _go, bool _bIncludeInactive, List<T> _liResult)
        {
            if (!_bIncludeInactive && !_go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in _go.m_liComponents)
            {
                if (component is T t && !component.m_bDestroyed)
                {
                    _liResult.Add(t);
                }
            }
            foreach (Transform child in _go.transform)
            {
                CollectInChildren(child.gameObject, _bIncludeInactive, _liResult);
            }
        }

        /// <summary>
        /// Every parent is searched whatever its active state, unlike Unity, which by default skips
        /// components on inactive objects (includeInactive false).
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        #endregion
    }
}
