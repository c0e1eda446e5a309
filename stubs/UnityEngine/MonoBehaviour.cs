// Part of the stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts, and the messages the
// engine sends them (Awake, OnEnable, Start, Update, ...), found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The base of the game's scripts: gets the engine's messages, runs coroutines and delayed calls.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        /// <summary>
        /// Created during a scene load that has not ended yet: no Awake/OnEnable until it ends.
        /// </summary>
        internal bool deferred;

        internal readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>
        /// Starts a coroutine: its first step runs now, the rest as its yields say. On an inactive object it logs an
        /// error and returns null.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return World.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Stops the coroutine of this behaviour that runs routine.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (coroutine.Routine == routine)
                {
                    World.StopCoroutine(coroutine);
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.Owner == this)
            {
                World.StopCoroutine(routine);
            }
        }

        /// <summary>
        /// Stops every coroutine of this behaviour.
        /// </summary>
        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                World.StopCoroutine(coroutine);
            }
        }

        /// <summary>
        /// Calls the method of this behaviour with that name after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            MethodInfo method = Messages.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            World.Invocations.Add(new Invocation(this, method, World.Now + time));
        }

        /// <summary>
        /// Logs message, as Debug.Log.
        /// </summary>
        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// The messages the engine sends to behaviours.
    /// </summary>
    internal enum Message
    {
        Awake,
        OnEnable,
        OnDisable,
        Start,
        Update,
        FixedUpdate,
        LateUpdate,
        OnGUI,
        OnMouseDown,
        OnMouseEnter,
        OnMouseExit
    }

    /// <summary>
    /// Finds the message methods of behaviour types (public or not, declared on the type or a base type) and calls
    /// them, logging what they throw.
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<Type, MethodInfo[]> tables = new Dictionary<Type, MethodInfo[]>();
        private static readonly string[] names = Enum.GetNames(typeof(Message));

        internal static bool Has(MonoBehaviour behaviour, Message message)
        {
            return Table(behaviour.GetType())[(int)message] != null;
        }

        /// <summary>
        /// Sends the message; a Start that returns IEnumerator runs as a coroutine.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, Message message)
        {
            MethodInfo method = Table(behaviour.GetType())[(int)message];
            if (method == null)
            {
                return;
            }
            IEnumerator routine = Call(behaviour, method) as IEnumerator;
            if (routine != null && behaviour.gameObject.activeInHierarchy)
            {
                World.StartCoroutine(behaviour, routine);
            }
        }

        /// <summary>
        /// Calls method on target; an exception is logged as the engine does and the call returns null.
        /// </summary>
        internal static object Call(object target, MethodInfo method)
        {
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                World.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                World.LogException(e);
            }
            return null;
        }

        /// <summary>
        /// The parameterless method of that name on the type or its bases below MonoBehaviour.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == name && !method.IsAbstract && !method.IsGenericMethodDefinition && method.GetParameters().Length == 0)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private static MethodInfo[] Table(Type type)
        {
            MethodInfo[] table;
            if (!tables.TryGetValue(type, out table))
            {
                table = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    table[i] = FindMethod(type, names[i]);
                }
                tables.Add(type, table);
            }
            return table;
        }
    }

    /// <summary>
    /// A delayed call made by MonoBehaviour.Invoke.
    /// </summary>
    internal sealed class Invocation
    {
        internal readonly MonoBehaviour Owner;
        internal readonly MethodInfo Method;
        internal readonly double Due;

        internal Invocation(MonoBehaviour owner, MethodInfo method, double due)
        {
            Owner = owner;
            Method = method;
            Due = due;
        }
    }
}
