// Stand-in for the Soomla store plug-in (billing service): the store's own object in the scene,
// on which the billing service's later answers arrive.

using System.Collections;
using UnityEngine;

namespace Soomla.Store
{
    /// <summary>
    /// Runs the store's answers as coroutines on a kept object, made again when the world was emptied.
    /// </summary>
    internal sealed class StoreCallbacks : MonoBehaviour
    {
        private static StoreCallbacks _instance;

        /// <summary>Runs the routine on the store's object.</summary>
        internal static void Run(IEnumerator routine)
        {
            if (_instance == null)
            {
                GameObject host = new GameObject("SoomlaStore");
                DontDestroyOnLoad(host);
                _instance = host.AddComponent<StoreCallbacks>();
            }
            _instance.StartCoroutine(routine);
        }
    }
}
