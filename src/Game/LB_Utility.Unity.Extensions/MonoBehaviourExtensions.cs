using System.Collections;
using UnityEngine;

namespace LB_Utility.Unity.Extensions
{
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Starts _routine on _behaviour and keeps it in _coroutine, stopping the one _coroutine held before, so that a
        /// field holds the one running coroutine of its kind. With _bOnlyIfActive nothing starts while the behaviour's
        /// object is inactive (Unity would log an error instead).
        /// </summary>
        public static void StartCoroutine(this MonoBehaviour _behaviour, ref IEnumerator _coroutine, IEnumerator _routine, bool _bOnlyIfActive = false)
        {
            _behaviour.StopCoroutine(ref _coroutine);
            if (_bOnlyIfActive && !_behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            _coroutine = _routine;
            _behaviour.StartCoroutine(_routine);
        }

        /// <summary>
        /// Stops the coroutine kept in _coroutine, if any, and clears the field.
        /// </summary>
        public static void StopCoroutine(this MonoBehaviour _behaviour, ref IEnumerator _coroutine)
        {
            if (_coroutine != null)
            {
                _behaviour.StopCoroutine(_coroutine);
                _coroutine = null;
            }
        }
    }
}
