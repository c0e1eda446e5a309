// Part of the stand-in for the Unity engine: coroutines and their yield instructions, and how the frame loop
// resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of the objects a coroutine yields to wait.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Resumes the coroutine once the seconds of game time have passed (never in the frame it was yielded in).
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Resumes the coroutine after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine; yielding it waits until it has finished.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly List<Coroutine> Waiters = new List<Coroutine>();
        internal bool Done;
        internal Wait Wait;
        internal int YieldFrame;
        internal Phase YieldPhase;
        internal double Until;
        internal Coroutine Child;
        internal WWW Request;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }
    }

    /// <summary>
    /// What a coroutine waits for.
    /// </summary>
    internal enum Wait
    {
        NextFrame,
        Seconds,
        FixedUpdate,
        Child,
        Request
    }

    internal static partial class World
    {
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>
        /// Starts routine on owner and runs its first step now.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            owner.running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            coroutine.Done = true;
            coroutine.Owner.running.Remove(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in owner.running)
            {
                coroutine.Done = true;
            }
            owner.running.Clear();
        }

        /// <summary>
        /// Runs the next step of the coroutine and notes what it waits for then.
        /// </summary>
        private static void Advance(Coroutine coroutine)
        {
            if (coroutine.Done)
            {
                return;
            }
            bool more;
            object yielded = null;
            try
            {
                more = coroutine.Routine.MoveNext();
                if (more)
                {
                    yielded = coroutine.Routine.Current;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (coroutine.Done)
            {
                return;
            }
            if (!more)
            {
                Complete(coroutine);
                return;
            }
            coroutine.YieldFrame = Frame;
            coroutine.YieldPhase = CurrentPhase;
            coroutine.Child = null;
            coroutine.Request = null;
            coroutine.Wait = Wait.NextFrame;
            if (yielded is WaitForSeconds)
            {
                coroutine.Wait = Wait.Seconds;
                coroutine.Until = Now + ((WaitForSeconds)yielded).Seconds;
            }
            else if (yielded is WaitForFixedUpdate)
            {
                coroutine.Wait = Wait.FixedUpdate;
            }
            else if (yielded is WWW)
            {
                coroutine.Wait = Wait.Request;
                coroutine.Request = (WWW)yielded;
            }
            else if (yielded is Coroutine || yielded is IEnumerator)
            {
                Coroutine child = yielded as Coroutine ?? StartCoroutine(coroutine.Owner, (IEnumerator)yielded);
                if (!child.Done)
                {
                    coroutine.Wait = Wait.Child;
                    coroutine.Child = child;
                    child.Waiters.Add(coroutine);
                }
            }
        }

        /// <summary>
        /// The coroutine ran to its end: the coroutines waiting for it go on at once.
        /// </summary>
        private static void Complete(Coroutine coroutine)
        {
            coroutine.Done = true;
            coroutine.Owner.running.Remove(coroutine);
            foreach (Coroutine waiter in coroutine.Waiters.ToArray())
            {
                if (!waiter.Done && waiter.Child == coroutine)
                {
                    waiter.Child = null;
                    Advance(waiter);
                }
            }
        }

        /// <summary>
        /// Resumes the coroutines that are due: after FixedUpdate those waiting for it, else the others.
        /// </summary>
        private static void ResumeCoroutines(bool afterFixedUpdate)
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (!coroutine.Done && IsDue(coroutine, afterFixedUpdate))
                {
                    Advance(coroutine);
                }
            }
        }

        private static bool IsDue(Coroutine coroutine, bool afterFixedUpdate)
        {
            bool laterFrame = coroutine.YieldFrame < Frame;
            if (afterFixedUpdate)
            {
                return coroutine.Wait == Wait.FixedUpdate && (laterFrame || coroutine.YieldPhase < Phase.WaitForFixedUpdate);
            }
            switch (coroutine.Wait)
            {
                case Wait.NextFrame:
                    return laterFrame;
                case Wait.Seconds:
                    return laterFrame && Now >= coroutine.Until - TimeTolerance;
                case Wait.Child:
                    // A child that was stopped rather than finished lets its waiter go on here.
                    return coroutine.Child.Done;
                case Wait.Request:
                    return laterFrame && coroutine.Request.isDone;
                default:
                    return false;
            }
        }
    }
}
