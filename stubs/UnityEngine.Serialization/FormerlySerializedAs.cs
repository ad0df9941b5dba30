// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity is not available here): the field's
// old name, which Unity reads old scene data by; the start builds its scenes with the current names.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string _strOldName)
        {
        }
    }
}
