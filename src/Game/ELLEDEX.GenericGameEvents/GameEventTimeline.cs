using System;
using System.Collections;
using UnityEngine;

namespace ELLEDEX.GenericGameEvents
{
    /// <summary>
    /// A short scripted sequence (a character walking off, a door opening) played between an instigator and a target;
    /// the caller is told when it has run its duration. What the sequence shows is scene content, not code.
    /// </summary>
    public class GameEventTimeline : MonoBehaviour
    {
        [SerializeField]
        private float m_fDuration = 1f;

        public void StartPlayback(GameObject _goInstigator, GameObject _goTarget, Action _onFinished)
        {
            StartCoroutine(coroPlayback(_onFinished));
        }

        private IEnumerator coroPlayback(Action _onFinished)
        {
            float fTime = 0f;
            while (fTime < m_fDuration)
            {
                fTime += Time.deltaTime;
                yield return null;
            }
            _onFinished?.Invoke();
        }
    }
}
