using UnityEngine;

namespace LB_ObjectPooling.Unity
{
    /// <summary>
    /// The pool of one prefab that UnityObjectPooler keeps for everyone; a recycled copy waits inactive where it was.
    /// </summary>
    public class UnityObjectPool : LocalUnityObjectPool<Component>
    {
        public UnityObjectPool(Component _prefab) : base(_prefab, null)
        {
        }

        public T Spawn<T>(Vector3 _v3Position, Quaternion _qRotation, Transform _tParent) where T : Component
        {
            return (T)Spawn(_v3Position, _qRotation, _tParent);
        }
    }
}
