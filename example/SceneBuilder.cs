/*
 * Builds game objects by reflection and fills each component's serialized fields so the game's
 * components find them set as a scene would leave them. Create and Add make an object and its
 * components, then Wire walks each serialized field and hands empty ones to CreateCollection or
 * CreateValue, which may call Create and Add again for child objects. The stack m_liBuilding,
 * shared by these calls, holds the types under construction; it caps nesting depth and stops a
 * component type from creating another of itself. Templates for `p_` fields are parented under one
 * inactive root made by the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Does what Unity's scene and prefab files do: creates objects and fills the serialized fields of the game's
    /// components. A component field gets the object's own part (see bBelongsToOwner), else a child object with that
    /// component; `p_` fields get a template that lives under the inactive
    /// [Prefabs] root; arrays and lists get two elements; ScriptableObjects and other assets are created; values that a
    /// scene sets by hand are given with Set.
    /// </summary>
    public sealed class SceneBuilder
    {
        /// <summary>
        /// Default element count for collections of creatable elements; SetCollectionSize overrides
        /// it per field.
        /// </summary>
        private const int c_iCollectionSize = 2;
        /// <summary>
        /// Once this many types are nested in m_liBuilding, CreateValue returns null and the field
        /// stays empty.
        /// </summary>
        private const int c_iMaxDepth = 8;

        private readonly Transform m_tPrefabs;
        /// <summary>
        /// Keyed by "TypeName.fieldName", the same key CreateCollection builds from the target's
        /// runtime type name.
        /// </summary>
        private readonly Dictionary<string, int> m_dictCollectionSizes = new Dictionary<string, int>();
        /// <summary>
        /// Pushed and popped around every Wire call, so its last entry is the type being filled
        /// now.
        /// </summary>
        private readonly List<Type> m_liBuilding = new List<Type>();

        public SceneBuilder()
        {
            GameObject goPrefabs = new GameObject("[Prefabs]");
            // Objects created under this root stay inactive in the hierarchy, so templates never
            // run as live objects.
            goPrefabs.SetActive(false);
            m_tPrefabs = goPrefabs.transform;
        }

        /// <summary>
        /// Elements that a scene gives an array or list field (Type.m_field), instead of two.
        /// </summary>
        public void SetCollectionSize(Type _type, string _strField, int _iSize)
        {
            // A later call for the same key replaces the earlier size; a size of 0 leaves the
            // field as an empty collection.
            m_dictCollectionSizes[_type.Name + "." + _strField] = _iSize;
        }

        public GameObject Create(string _strName, Transform _parent, params Type[] _arComponents)
        {
            // Every object gets a RectTransform, so UI layout code finds one on any created
            // object.
            GameObject go = new GameObject(_strName, typeof(RectTransform));
            // Passing false keeps local position and scale; a null parent leaves the object at the
            // scene root.
            go.transform.SetParent(_parent, false);
            foreach (Type type in _arComponents)
            {
                Add(go, type);
            }
            return go;
        }

        public T Create<T>(string _strName, Transform _parent) where T : Component
        {
            return (T)Add(Create(_strName, _parent), typeof(T));
        }

        public Component Add(GameObject _go, Type _type)
        {
            // A component the object already has, such as one a RequireComponent added, is reused
            // and wired rather than duplicated.
            Component component = _go.GetComponent(_type) ?? _go.AddComponent(_type);
            m_liBuilding.Add(_type);
            Wire(component, _go);
            m_liBuilding.RemoveAt(m_liBuilding.Count - 1);
            return component;
        }

        /// <summary>
        /// A serialized field as a scene file would hold it.
        /// </summary>
        public static void Set(object _target, string _strField, object _value)
        {
            // The field is looked up on the target's runtime type, so a name declared on a derived
            // type is found too.
            FindField(_target.GetType(), _strField).SetValue(_target, _value);
        }

        public static object Get(object _target, string _strField)
        {
            return FindField(_target.GetType(), _strField).GetValue(_target);
        }

        private static FieldInfo FindField(Type _type, string _strField)
        {
            foreach (FieldInfo field in Engine.GetSerializedFields(_type))
            {
                if (field.Name == _strField)
                {
                    return field;
                }
            }
            // A misspelt or non-serialized field name fails here rather than being ignored.
            throw new ArgumentException(_type.Name + " has no serialized field " + _strField);
        }

        private void Wire(object _target, GameObject _goOwner)
        {
            foreach (FieldInfo field in Engine.GetSerializedFields(_target.GetType()))
            {
                // Fields that Unity's own base classes declare are left as Unity sets them.
                if (field.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                object value = field.GetValue(_target);
                Type type = field.FieldType;
                bool bPrefab = field.Name.StartsWith("p_");
                string strName = PrettyName(field.Name);
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    // A collection that already has elements, for example one filled by Set before
                    // wiring, is kept as it is.
                    if (value == null || ((ICollection)value).Count == 0)
                    {
                        field.SetValue(_target, CreateCollection(_target.GetType().Name + "." + field.Name, type, _goOwner, strName, bPrefab));
                    }
                }
                else if (value == null || (value is Object obj && obj == null))
                {
                    field.SetValue(_target, CreateValue(type, _goOwner, strName, bPrefab));
                }
                else if (!(value is Object) && type.IsClass && type != typeof(string) && (type.Attributes & TypeAttributes.Serializable) != 0)
                {
                    // An existing plain serializable instance is filled in place instead of being
                    // replaced.
                    Wire(value, _goOwner);
                }
            }
        }

        private object CreateCollection(string _strKey, Type _type, GameObject _goOwner, string _strName, bool _bPrefab)
        {
            Type elementType = _type.IsArray ? _type.GetElementType() : _type.GetGenericArguments()[0];
            // Numbers, enums and strings have no sensible default, so their collections start with
            // 0 elements unless a size was given.
            bool bCreatable = typeof(Object).IsAssignableFrom(elementType) || !(elementType.IsPrimitive || elementType.IsEnum || elementType == typeof(string));
            int iSize = m_dictCollectionSizes.TryGetValue(_strKey, out int iGiven) ? iGiven : (bCreatable ? c_iCollectionSize : 0);
            IList list = _type.IsArray ? Array.CreateInstance(elementType, iSize) : (IList)Activator.CreateInstance(_type);
            for (int i = 0; i < iSize; i++)
            {
                // Struct elements are only default-constructed and not wired; reference elements
                // are named like Elements[0], Elements[1].
                object element = elementType.IsValueType ? Activator.CreateInstance(elementType) : CreateValue(elementType, _goOwner, _strName + "[" + i + "]", _bPrefab);
                if (_type.IsArray)
                {
                    list[i] = element;
                }
                else
                {
                    list.Add(element);
                }
            }
            return list;
        }

        private object CreateValue(Type _type, GameObject _goOwner, string _strName, bool _bPrefab)
        {
            if (_type.IsAbstract || _type.IsInterface || m_liBuilding.Count >= c_iMaxDepth)
            {
                return null;
            }
            if (typeof(Component).IsAssignableFrom(_type))
            {
                return CreateComponent(_type, _goOwner, _strName, _bPrefab);
            }
            if (_type == typeof(GameObject))
            {
                // ScriptableObjects are wired with no owner, so their GameObject fields stay null.
                return _goOwner == null ? null : Create(_strName, _bPrefab ? m_tPrefabs : _goOwner.transform);
            }
            if (typeof(AssetReference).IsAssignableFrom(_type))
            {
                return CreateAssetReference(_type, _goOwner, _strName);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(_type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(_type);
                asset.name = _strName;
                m_liBuilding.Add(_type);
                // A null owner means any component fields of the asset stay null, since
                // CreateComponent needs an owner.
                Wire(asset, null);
                m_liBuilding.RemoveAt(m_liBuilding.Count - 1);
                return asset;
            }
            if (typeof(Object).IsAssignableFrom(_type))
            {
                Object asset = (Object)Engine.CreateObject(_type);
                asset.name = _strName;
                return asset;
            }
            if (_type.IsClass && _type != typeof(string) && (_type.Attributes & TypeAttributes.Serializable) != 0)
            {
                object value = Engine.CreateObject(_type);
                m_liBuilding.Add(_type);
                Wire(value, _goOwner);
                m_liBuilding.RemoveAt(m_liBuilding.Count - 1);
                return value;
            }
            return null;
        }

        /// <summary>
        /// An addressable reference that holds its asset: for AssetReferenceT&lt;T&gt; a T made as a T field would be.
        /// </summary>
        private object CreateAssetReference(Type _type, GameObject _goOwner, string _strName)
        {
            object reference = Engine.CreateObject(_type);
            Type assetType = typeof(Object);
            // Climbs from the given type up to AssetReference; with no AssetReferenceT<T> on the
            // way the asset type stays Object.
            for (Type type = _type; type != typeof(AssetReference); type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(AssetReferenceT<>))
                {
                    assetType = type.GetGenericArguments()[0];
                }
            }
            // The field's pretty name serves as the reference's GUID.
            Set(reference, "m_AssetGUID", _strName);
            // The asset is built as a template, so any object it needs goes under the inactive
            // [Prefabs] root.
            Set(reference, "m_Asset", CreateValue(assetType, _goOwner, _strName, true));
            return reference;
        }

        private Component CreateComponent(Type _type, GameObject _goOwner, string _strName, bool _bPrefab)
        {
            // Parts that belong to the owner are taken from the owner itself even when absent,
            // adding them if needed.
            if (!_bPrefab && _goOwner != null && bBelongsToOwner(_type, _strName, _goOwner))
            {
                return _goOwner.GetComponent(_type) ?? _goOwner.AddComponent(_type);
            }
            // A component type already being built would otherwise recurse without end, so the
            // field is left null.
            if (_goOwner == null || m_liBuilding.Contains(_type))
            {
                return null;
            }
            GameObject go = Create(_strName, _bPrefab ? m_tPrefabs : _goOwner.transform);
            return Add(go, _type);
        }

        /// <summary>
        /// The object's own part: its transform, canvas and raycaster, what its components require, and its
        /// m_canvasGroup.
        /// </summary>
        private static bool bBelongsToOwner(Type _type, string _strName, GameObject _goOwner)
        {
            // CanvasGroup counts only for a field whose pretty name is exactly CanvasGroup, such
            // as m_canvasGroup; m_cgFade gives Fade and becomes a child object.
            if (typeof(Transform).IsAssignableFrom(_type) || _type == typeof(Canvas) || _type == typeof(GraphicRaycaster) || (_type == typeof(CanvasGroup) && _strName == nameof(CanvasGroup)))
            {
                return true;
            }
            foreach (Component component in _goOwner.GetComponents<Component>())
            {
                foreach (RequireComponent require in component.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                {
                    // Any component already on the owner that requires this type makes the field
                    // refer to the owner's own instance.
                    if (_type == require.m_Type0 || _type == require.m_Type1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Order matters: "t" comes last so that txtTitle loses "txt" and not just "t".
        /// </summary>
        private static readonly string[] s_arTypePrefixes = { "rt", "li", "ar", "go", "txt", "img", "dict", "str", "cg", "t" };

        /// <summary>
        /// m_healthDisplayP1 → HealthDisplayP1, m_arFragments → Fragments, p_shieldFragmentContainer → ShieldFragmentContainer.
        /// </summary>
        public static string PrettyName(string _strField)
        {
            string strName = _strField.StartsWith("m_") || _strField.StartsWith("p_") ? _strField.Substring(2) : _strField;
            foreach (string strPrefix in s_arTypePrefixes)
            {
                // The prefix is stripped only before an uppercase letter, so m_text stays Text
                // while m_tRoot becomes Root.
                if (strName.Length > strPrefix.Length && strName.StartsWith(strPrefix) && char.IsUpper(strName[strPrefix.Length]))
                {
                    strName = strName.Substring(strPrefix.Length);
                    // At most one prefix is removed: m_arGoals gives Goals, not als.
                    break;
                }
            }
            // A name that strips to nothing, such as "m_", comes back unchanged.
            return strName.Length == 0 ? _strField : char.ToUpperInvariant(strName[0]) + strName.Substring(1);
        }
    }
}
