// Stand-in for the Unity player itself, which has no public API in Unity: the start (example/) drives it.
// It keeps the scene's root objects, calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy in
// Unity's order, defers Awake while a scene or a copy is being built (as deserialisation does), runs coroutines,
// destroys objects at the end of the frame and knows which fields Unity serialises.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_liRoots = new List<GameObject>();
        private static readonly List<Behaviour> s_liBehaviours = new List<Behaviour>();
        private static readonly List<Coroutine> s_liCoroutines = new List<Coroutine>();
        private static readonly List<Object> s_liDestroyQueue = new List<Object>();
        private static readonly List<GameObject> s_liPendingSync = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_dictMessages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> s_dictSerializedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly List<Action> s_liNextFrameActions = new List<Action>();
        private static int s_iLoadDepth;

        #region Scene

        /// <summary>
        /// The scene's root objects in their order.
        /// </summary>
        public static GameObject[] GetRootGameObjects()
        {
            return s_liRoots.ToArray();
        }

        /// <summary>
        /// Objects created from here until EndLoad are awoken together at EndLoad, as when Unity loads a scene.
        /// </summary>
        public static void BeginLoad()
        {
            s_iLoadDepth++;
        }

        public static void EndLoad()
        {
            if (--s_iLoadDepth > 0)
            {
                return;
            }
            while (s_liPendingSync.Count > 0)
            {
                GameObject go = s_liPendingSync[0];
                s_liPendingSync.RemoveAt(0);
                SyncHierarchy(go);
            }
        }

        /// <summary>
        /// Destroys every object of the scene, the roots loaded last first (so the managers loaded first outlive what
        /// uses them), and starts time again at zero.
        /// </summary>
        public static void UnloadScene()
        {
            GameObject[] arRoots = s_liRoots.ToArray();
            for (int i = arRoots.Length - 1; i >= 0; i--)
            {
                DestroyNow(arRoots[i]);
            }
            s_liNextFrameActions.Clear();
            s_liDestroyQueue.Clear();
            s_liCoroutines.Clear();
            s_liPendingSync.Clear();
            s_iLoadDepth = 0;
            Time.Reset();
        }

        public static void SetPersistentDataPath(string _strPath)
        {
            Application.persistentDataPath = _strPath;
        }

        /// <summary>
        /// The player quits: OnApplicationQuit for every behaviour, then the scene is unloaded and the ScriptableObjects disabled.
        /// </summary>
        public static void Quit()
        {
            foreach (Behaviour behaviour in s_liBehaviours.ToArray())
            {
                SendMessage(behaviour, "OnApplicationQuit");
            }
            UnloadScene();
            foreach (ScriptableObject instance in ScriptableObject.s_liInstances)
            {
                SendMessage(instance, "OnDisable");
            }
            ScriptableObject.s_liInstances.Clear();
        }

        /// <summary>
        /// Destroys the roots that are not kept by DontDestroyOnLoad, as loading another scene does (last loaded first).
        /// </summary>
        internal static void UnloadSceneObjects()
        {
            GameObject[] arRoots = s_liRoots.ToArray();
            for (int i = arRoots.Length - 1; i >= 0; i--)
            {
                if (!arRoots[i].m_bDontDestroyOnLoad)
                {
                    DestroyNow(arRoots[i]);
                }
            }
        }

        internal static void RunNextFrame(Action _action)
        {
            s_liNextFrameActions.Add(_action);
        }

        internal static void RegisterGameObject(GameObject _go)
        {
            s_liRoots.Add(_go);
            MarkPending(_go);
        }

        internal static void RegisterComponent(Component _component)
        {
            if (_component is Behaviour behaviour)
            {
                s_liBehaviours.Add(behaviour);
            }
            MarkPending(_component.gameObject);
        }

        private static void MarkPending(GameObject _go)
        {
            if (s_iLoadDepth > 0 && !s_liPendingSync.Contains(_go))
            {
                s_liPendingSync.Add(_go);
            }
        }

        internal static void AddRoot(GameObject _go)
        {
            if (!_go.m_bDestroyed && !s_liRoots.Contains(_go))
            {
                s_liRoots.Add(_go);
            }
        }

        internal static void RemoveRoot(GameObject _go)
        {
            s_liRoots.Remove(_go);
        }

        internal static void MoveRoot(GameObject _go, int _iIndex)
        {
            s_liRoots.Remove(_go);
            s_liRoots.Insert(Mathf.Clamp(_iIndex, 0, s_liRoots.Count), _go);
        }

        internal static List<Transform> RootTransforms()
        {
            return s_liRoots.ConvertAll(_go => _go.transform);
        }

        /// <summary>
        /// A serialized object as Unity loads one: by its parameterless constructor, else without a constructor.
        /// </summary>
        public static object CreateObject(Type _type)
        {
            if (_type.IsValueType || _type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(_type, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_type);
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Brings a component's Awake/OnEnable/OnDisable state in line with its object's active state and its enabled flag.
        /// </summary>
        internal static void Sync(Component _component)
        {
            if (_component.m_bDestroyed)
            {
                return;
            }
            if (s_iLoadDepth > 0)
            {
                MarkPending(_component.gameObject);
                return;
            }
            if (!_component.m_bAwoken && _component.gameObject.activeInHierarchy)
            {
                _component.m_bAwoken = true;
                SendMessage(_component, "Awake");
            }
            bool bShouldBeEnabled = _component.m_bAwoken && !_component.m_bDestroyed && _component.gameObject.activeInHierarchy
                && (!(_component is Behaviour behaviour) || behaviour.enabled);
            if (bShouldBeEnabled != _component.m_bEnabledCalled)
            {
                _component.m_bEnabledCalled = bShouldBeEnabled;
                SendMessage(_component, bShouldBeEnabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void SyncHierarchy(GameObject _go)
        {
            if (s_iLoadDepth > 0)
            {
                MarkPending(_go);
                return;
            }
            foreach (Component component in _go.m_liComponents.ToArray())
            {
                Sync(component);
            }
            foreach (Transform child in _go.transform)
            {
                SyncHierarchy(child.gameObject);
            }
        }

        internal static void SendMessage(object _target, string _strMessage)
        {
            Type type = _target.GetType();
            if (!s_dictMessages.TryGetValue((type, _strMessage), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Object); t = t.BaseType)
                {
                    method = t.GetMethod(_strMessage, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                s_dictMessages[(type, _strMessage)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // The value the message method returns is dropped. A Start declared as IEnumerator
                // therefore only creates its iterator, and none of its body runs, unlike Unity,
                // which runs such a Start as a coroutine.
                method.Invoke(_target, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        /// <summary>
        /// One frame of the player loop: input, Start for what is new, Update, coroutines, LateUpdate, then the destroys.
        /// </summary>
        public static void Frame(float _fDeltaTime)
        {
            Time.Advance(_fDeltaTime);
            Rewired.ReInput.Tick();
            foreach (Action action in s_liNextFrameActions.ToArray())
            {
                s_liNextFrameActions.Remove(action);
                action();
            }
            foreach (Behaviour behaviour in s_liBehaviours.ToArray())
            {
                if (behaviour.m_bEnabledCalled && !behaviour.m_bStarted && !behaviour.m_bDestroyed)
                {
                    behaviour.m_bStarted = true;
                    SendMessage(behaviour, "Start");
                }
            }
            SendToStarted("Update");
            StepCoroutines();
            SendToStarted("LateUpdate");
            while (s_liDestroyQueue.Count > 0)
            {
                Object obj = s_liDestroyQueue[0];
                s_liDestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void SendToStarted(string _strMessage)
        {
            foreach (Behaviour behaviour in s_liBehaviours.ToArray())
            {
                if (behaviour.m_bEnabledCalled && behaviour.m_bStarted && !behaviour.m_bDestroyed)
                {
                    SendMessage(behaviour, _strMessage);
                }
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object _obj)
        {
            if (!s_liDestroyQueue.Contains(_obj))
            {
                s_liDestroyQueue.Add(_obj);
            }
        }

        internal static void DestroyNow(Object _obj)
        {
            if (_obj.m_bDestroyed)
            {
                return;
            }
            if (_obj is GameObject go)
            {
                go.transform.Detach();
                DestroyHierarchy(go);
            }
            else if (_obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.m_liComponents.Remove(component);
            }
            else
            {
                SendMessage(_obj, "OnDisable");
                SendMessage(_obj, "OnDestroy");
                _obj.m_bDestroyed = true;
            }
        }

        private static void DestroyHierarchy(GameObject _go)
        {
            StopCoroutinesBelow(_go);
            foreach (Transform child in _go.transform)
            {
                DestroyHierarchy(child.gameObject);
            }
            foreach (Component component in _go.m_liComponents.ToArray())
            {
                DestroyComponent(component);
            }
            _go.m_bDestroyed = true;
        }

        private static void DestroyComponent(Component _component)
        {
            if (_component.m_bEnabledCalled)
            {
                _component.m_bEnabledCalled = false;
                SendMessage(_component, "OnDisable");
            }
            if (_component.m_bAwoken)
            {
                SendMessage(_component, "OnDestroy");
            }
            _component.m_bDestroyed = true;
            if (_component is Behaviour behaviour)
            {
                s_liBehaviours.Remove(behaviour);
                StopCoroutine(behaviour as MonoBehaviour, null, null);
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            Coroutine coroutine = new Coroutine(_owner, _routine);
            s_liCoroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour _owner, Coroutine _coroutine, IEnumerator _routine)
        {
            if (ReferenceEquals(_owner, null))
            {
                return;
            }
            foreach (Coroutine coroutine in s_liCoroutines.ToArray())
            {
                if (ReferenceEquals(coroutine.m_owner, _owner) && (_coroutine == null || coroutine == _coroutine)
                    && (_routine == null || coroutine.m_routine == _routine))
                {
                    coroutine.m_bDone = true;
                    s_liCoroutines.Remove(coroutine);
                }
            }
        }

        internal static void StopCoroutinesBelow(GameObject _go)
        {
            foreach (Coroutine coroutine in s_liCoroutines.ToArray())
            {
                for (Transform t = coroutine.m_owner.transform; t != null; t = t.parent)
                {
                    if (ReferenceEquals(t.gameObject, _go))
                    {
                        coroutine.m_bDone = true;
                        s_liCoroutines.Remove(coroutine);
                        break;
                    }
                }
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine coroutine in s_liCoroutines.ToArray())
            {
                if (!coroutine.m_bDone && coroutine.bReady)
                {
                    Step(coroutine);
                }
            }
        }

        private static void Step(Coroutine _coroutine)
        {
            bool bMoved;
            try
            {
                bMoved = _coroutine.m_routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                bMoved = false;
            }
            if (!bMoved)
            {
                Finish(_coroutine);
                return;
            }
            // Whatever the routine yielded, it resumes on the next frame. Unity instead honours
            // what is yielded: it waits the given seconds for WaitForSeconds, until the end of the
            // frame for WaitForEndOfFrame, or until a yielded Coroutine finishes.
            _coroutine.Wait();
        }

        private static void Finish(Coroutine _coroutine)
        {
            _coroutine.m_bDone = true;
            s_liCoroutines.Remove(_coroutine);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// The fields Unity serialises for a type: public or [SerializeField], not static, readonly or [NonSerialized],
        /// of a type Unity can serialise, and [SerializeReference] fields; base classes first.
        /// </summary>
        public static FieldInfo[] GetSerializedFields(Type _type)
        {
            if (s_dictSerializedFields.TryGetValue(_type, out FieldInfo[] arFields))
            {
                return arFields;
            }
            List<FieldInfo> liFields = new List<FieldInfo>();
            for (Type t = _type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                List<FieldInfo> liDeclared = new List<FieldInfo>();
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool bReference = field.GetCustomAttribute<SerializeReference>() != null;
                    if (field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null && !bReference))
                    {
                        continue;
                    }
                    if (bReference || bIsSerializableType(field.FieldType))
                    {
                        liDeclared.Add(field);
                    }
                }
                liFields.InsertRange(0, liDeclared);
            }
            arFields = liFields.ToArray();
            s_dictSerializedFields[_type] = arFields;
            return arFields;
        }

        private static bool bIsSerializableType(Type _type)
        {
            if (_type.IsArray)
            {
                return _type.GetArrayRank() == 1 && bIsSerializableElement(_type.GetElementType());
            }
            if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return bIsSerializableElement(_type.GetGenericArguments()[0]);
            }
            return bIsSerializableElement(_type);
        }

        private static bool bIsSerializableElement(Type _type)
        {
            if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string) || typeof(Object).IsAssignableFrom(_type))
            {
                return true;
            }
            if (_type.IsAbstract || _type.IsArray || typeof(Delegate).IsAssignableFrom(_type) || (_type.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            return (_type.Attributes & TypeAttributes.Serializable) != 0 && !(_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>));
        }

        internal static void CopySerializedFields(object _source, object _target, Dictionary<Object, Object> _dictMap)
        {
            foreach (FieldInfo field in GetSerializedFields(_source.GetType()))
            {
                field.SetValue(_target, CopyValue(field.GetValue(_source), _dictMap));
            }
        }

        private static object CopyValue(object _value, Dictionary<Object, Object> _dictMap)
        {
            switch (_value)
            {
                // A null value stays null here. Unity's Instantiate serialises the fields, so
                // there a null array or List comes out empty and a null field of a plain
                // [Serializable] class becomes a new default instance; only [SerializeReference]
                // fields keep null in Unity.
                case null:
                    return null;
                case Object obj:
                    return _dictMap.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string _:
                    return _value;
                case Array array:
                    Array arCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arCopy.SetValue(CopyValue(array.GetValue(i), _dictMap), i);
                    }
                    return arCopy;
                case IList list:
                    IList liCopy = (IList)CreateObject(list.GetType());
                    foreach (object element in list)
                    {
                        liCopy.Add(CopyValue(element, _dictMap));
                    }
                    return liCopy;
            }
            Type type = _value.GetType();
            // A struct is returned as it is, so Object references, arrays and lists inside a
            // serialised struct are neither remapped through _dictMap nor copied. Unity's
            // Instantiate serialises struct fields too and remaps such references into the copy.
            if (type.IsValueType)
            {
                return _value;
            }
            // Each occurrence of a class value gets its own copy, so two [SerializeReference]
            // fields that shared one instance no longer share it. Unity keeps such a shared
            // reference as one instance within the copied object.
            object copy = CreateObject(type);
            CopySerializedFields(_value, copy, _dictMap);
            return copy;
        }

        #endregion
    }
}
