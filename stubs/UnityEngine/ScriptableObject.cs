// Stand-in for UnityEngine.ScriptableObject (Unity is not available here): CreateInstance with Awake and OnEnable; OnDisable when
// the application quits.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_liInstances = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type _type)
        {
            ScriptableObject instance = (ScriptableObject)Engine.CreateObject(_type);
            Engine.SendMessage(instance, "Awake");
            Engine.SendMessage(instance, "OnEnable");
            s_liInstances.Add(instance);
            return instance;
        }
    }
}
