using UnityEngine;
using System.Collections.Generic;

namespace IXVELIX.Debugging
{
    /// <summary>
    /// Keeps the most recent log lines of the game and passes each on to the engine log.
    /// </summary>
    public class DebugConsole : Singleton<DebugConsole>
    {
        private const int MaxLines = 50;

        private readonly Queue<string> lines = new Queue<string>();

        /// <summary>
        /// Logs a line, dropping the oldest kept line once more than 50 are kept.
        /// </summary>
        public void Log(string message)
        {
            lines.Enqueue(message);
            if (lines.Count > MaxLines)
            {
                lines.Dequeue();
            }
            Debug.Log(message);
        }
    }
}
