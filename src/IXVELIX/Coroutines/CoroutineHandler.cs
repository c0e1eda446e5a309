/*
 * Lets code without its own MonoBehaviour start and stop Unity coroutines by sending both calls
 * through one shared component that is created on first use.
 */
using UnityEngine;
using System.Collections;

namespace IXVELIX.Coroutines
{
    public class CoroutineHandler
    {
        private static MonoBehaviour _instance;

        private static MonoBehaviour Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed component as null, so in
                // that case a new GameObject and component are created.
                if (_instance == null)
                {
                    _instance = new GameObject("CoroutineHandler").AddComponent<DummyBehaviour>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Starts a routine.
        /// </summary>
        public static Coroutine StartCoroutine(IEnumerator coroutine)
        {
            return Instance.StartCoroutine(coroutine);
        }

        /// <summary>
        /// Stops a routine.
        /// </summary>
        public static void StopCoroutine(Coroutine coroutine)
        {
            Instance.StopCoroutine(coroutine);
        }
    }
}
