using UnityEngine;

namespace IXVELIX.Debugging
{
    /// <summary>
    /// The game's console for messages of the store and the deep links; it writes them to the engine log.
    /// </summary>
    public class DebugConsole : Singleton<DebugConsole>
    {
        public void Log(string message)
        {
            Debug.Log(message);
        }
    }
}
