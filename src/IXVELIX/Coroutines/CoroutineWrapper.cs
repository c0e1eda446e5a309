using UnityEngine;
using System.Collections;

namespace IXVELIX.Coroutines
{
    /// <summary>
    /// Runs a routine on <see cref="CoroutineHandler"/> from the moment it is created and tells
    /// when the routine is done.
    /// </summary>
    public class CoroutineWrapper
    {
        /// <summary>
        /// The wrapped routine. It is stepped here, so Current is what it yielded last.
        /// </summary>
        public IEnumerator ienumerator;

        /// <summary>
        /// True once the routine has ended or was stopped.
        /// </summary>
        public bool coroutineDone;

        private Coroutine coroutine;

        /// <summary>
        /// Starts the routine at once; it runs up to its first yield before this returns.
        /// </summary>
        public CoroutineWrapper(IEnumerator ienumerator)
        {
            this.ienumerator = ienumerator;
            coroutine = CoroutineHandler.StartCoroutine(Run());
        }

        /// <summary>
        /// Stops the routine where it is.
        /// </summary>
        public void Stop()
        {
            if (!coroutineDone)
            {
                CoroutineHandler.StopCoroutine(coroutine);
                coroutineDone = true;
            }
        }

        /// <summary>
        /// Steps the routine and hands each yielded value on to the engine, so its yield
        /// instructions still wait as they would on their own.
        /// </summary>
        private IEnumerator Run()
        {
            try
            {
                while (ienumerator.MoveNext())
                {
                    yield return ienumerator.Current;
                }
            }
            finally
            {
                // Also marks a routine that ended by an exception as done.
                coroutineDone = true;
            }
        }
    }
}
