// Stand-in for the attributes of UnityEngine that src uses (Unity is not available here).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// The field holds a reference to an object of any class, kept with the object's own class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type _requiredComponent)
        {
            m_Type0 = _requiredComponent;
        }

        public RequireComponent(Type _requiredComponent, Type _requiredComponent2)
        {
            m_Type0 = _requiredComponent;
            m_Type1 = _requiredComponent2;
        }
    }

    /// <summary>
    /// A hint on a field in Unity's inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string _strTooltip)
        {
        }
    }

    /// <summary>
    /// Adds a command to the component's context menu in Unity's editor; the start has no editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string _strItemName)
        {
        }
    }

    /// <summary>
    /// A heading above a field in Unity's inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string _strHeader)
        {
        }
    }

    /// <summary>
    /// Space above a field in Unity's inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float _fHeight)
        {
        }
    }

    /// <summary>
    /// The range a float or int field's slider in Unity's inspector allows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float _fMin, float _fMax)
        {
        }
    }

    /// <summary>
    /// The least value Unity's inspector lets a float or int field take.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float _fMin)
        {
        }
    }

    /// <summary>
    /// Puts a ScriptableObject type in Unity's Assets/Create menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
