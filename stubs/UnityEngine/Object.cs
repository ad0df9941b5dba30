// Stand-in for UnityEngine.Object (Unity is not available here): names, Unity's "destroyed equals null",
// Instantiate as a deep copy whose references inside the copy point into the copy, Destroy at the end of the frame,
// FindObjectOfType and FindObjectsOfType over the scene's active objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_strName = "";
        internal bool m_bDestroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_strName; }
        internal virtual void SetName(string _strName) { m_strName = _strName ?? ""; }

        public override string ToString()
        {
            // This prints the bare type name, as in Cube (GameObject), while Unity's
            // Object.ToString prints the full type name, as in Cube (UnityEngine.GameObject).
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object _other)
        {
            return ReferenceEquals(this, _other) || (_other == null && m_bDestroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        private static bool bIsNull(Object _obj)
        {
            return ReferenceEquals(_obj, null) || _obj.m_bDestroyed;
        }

        public static implicit operator bool(Object _obj)
        {
            return !bIsNull(_obj);
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool bANull = bIsNull(_a);
            bool bBNull = bIsNull(_b);
            if (bANull || bBNull)
            {
                return bANull && bBNull;
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        #region Instantiate

        public static T Instantiate<T>(T _original) where T : Object
        {
            return Instantiate(_original, null, false);
        }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            return Instantiate(_original, _parent, false);
        }

        public static T Instantiate<T>(T _original, Transform _parent, bool _bWorldPositionStays) where T : Object
        {
            if (bIsNull(_original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            if (_original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Engine.CreateObject(so.GetType());
                Engine.CopySerializedFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }

            GameObject goOriginal = _original is GameObject go ? go : ((Component)(Object)_original).gameObject;
            Engine.BeginLoad();
            Object result;
            try
            {
                Dictionary<Object, Object> dictMap = new Dictionary<Object, Object>();
                GameObject goCopy = CloneHierarchy(goOriginal, dictMap);
                foreach (KeyValuePair<Object, Object> pair in dictMap)
                {
                    if (pair.Key is Component component)
                    {
                        Engine.CopySerializedFields(component, pair.Value, dictMap);
                    }
                }
                goCopy.name = goOriginal.name + "(Clone)";
                goCopy.transform.SetParent(_parent, _bWorldPositionStays);
                result = dictMap[_original];
            }
            finally
            {
                Engine.EndLoad();
            }
            return (T)result;
        }

        private static GameObject CloneHierarchy(GameObject _original, Dictionary<Object, Object> _dictMap)
        {
            GameObject copy = new GameObject(_original.name, _original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.m_bActiveSelf = _original.activeSelf;
            _dictMap[_original] = copy;
            _dictMap[_original.transform] = copy.transform;
            foreach (Component component in _original.m_liComponents)
            {
                if (component is Transform)
                {
                    continue;
                }
                _dictMap[component] = copy.AddComponentWithoutRequirements(component.GetType());
            }
            foreach (Transform child in _original.transform)
            {
                GameObject goChildCopy = CloneHierarchy(child.gameObject, _dictMap);
                goChildCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        #endregion

        /// <summary>
        /// The components of the type on the scene's active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> liFound = new List<T>();
            foreach (GameObject goRoot in Engine.GetRootGameObjects())
            {
                liFound.AddRange(goRoot.GetComponentsInChildren<T>());
            }
            return liFound.ToArray();
        }

        #region Destroy

        public static void Destroy(Object _obj)
        {
            if (!bIsNull(_obj))
            {
                Engine.ScheduleDestroy(_obj);
            }
        }

        /// <summary>
        /// Keeps the root object of _obj when a scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object _obj)
        {
            GameObject go = _obj is Component component ? component.gameObject : (GameObject)_obj;
            // For an object with a parent this stub keeps that object's root, while Unity keeps
            // nothing and only warns that DontDestroyOnLoad works just for root objects or
            // components on them.
            go.transform.root.gameObject.m_bDontDestroyOnLoad = true;
        }

        #endregion

        /// <summary>
        /// The first active component of type T in the loaded scenes, or null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject goRoot in Engine.GetRootGameObjects())
            {
                T found = goRoot.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
