using UnityEngine;

namespace IXVELIX.Coroutines
{
    /// <summary>
    /// The host behaviour the routines of <see cref="CoroutineHandler"/> run on.
    /// </summary>
    public class DummyBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Keeps the host object across scene loads, so running routines are not cut off.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
