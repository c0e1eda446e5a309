// Part of the stand-in for the Unity engine: the engine's inner state (the scene's objects and behaviours, the
// messages they get as objects become active, inactive or destroyed) and the frame loop EngineHost drives.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The parts of a frame, in their order.
    /// </summary>
    internal enum Phase
    {
        Outside,
        Input,
        Start,
        FixedUpdate,
        WaitForFixedUpdate,
        Mouse,
        Update,
        Coroutines,
        LateUpdate,
        Invokes,
        OnGUI,
        Destroy
    }

    internal static partial class World
    {
        /// <summary>
        /// Length of a frame in seconds, exact, so that game time is a whole number of frames.
        /// </summary>
        private const double FrameSeconds = 0.02;

        /// <summary>
        /// Slack when game time is compared with a time given in float seconds (0.1f is a little over 0.1).
        /// </summary>
        internal const double TimeTolerance = 1e-5;

        /// <summary>
        /// Longest real time a frame waits for the web requests of earlier frames.
        /// </summary>
        private const int RequestWaitMilliseconds = 10000;

        /// <summary>
        /// Every GameObject not destroyed, of the scene and of prefabs, in creation order.
        /// </summary>
        internal static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>
        /// The behaviours of the scene, in creation order.
        /// </summary>
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        /// <summary>
        /// Behaviours created during the scene load in progress.
        /// </summary>
        internal static readonly List<MonoBehaviour> PendingWake = new List<MonoBehaviour>();

        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Invocation> Invocations = new List<Invocation>();

        /// <summary>
        /// Web requests not yet waited for by a frame.
        /// </summary>
        internal static readonly List<WWW> Requests = new List<WWW>();

        internal static bool Loading;
        internal static int Frame;
        internal static double Now;
        internal static Phase CurrentPhase;

        /// <summary>
        /// The object whose collider is under touch 0.
        /// </summary>
        private static GameObject hovered;

        /// <summary>
        /// Forgets the whole world: every object is destroyed (so it equals null), time and frame are 0.
        /// </summary>
        internal static void Reset()
        {
            foreach (GameObject gameObject in Objects)
            {
                MarkDestroyed(gameObject);
            }
            Objects.Clear();
            Behaviours.Clear();
            PendingWake.Clear();
            PendingDestroy.Clear();
            Invocations.Clear();
            Requests.Clear();
            Coroutines.Clear();
            Loading = false;
            Frame = 0;
            Now = 0;
            CurrentPhase = Phase.Outside;
            hovered = null;
        }

        internal static void AddObject(GameObject gameObject)
        {
            gameObject.inScene = true;
            Objects.Add(gameObject);
        }

        /// <summary>
        /// A behaviour joins the scene: it wakes now if its object is active, or when the scene load ends.
        /// </summary>
        internal static void AddBehaviour(MonoBehaviour behaviour)
        {
            Behaviours.Add(behaviour);
            if (Loading)
            {
                behaviour.deferred = true;
                PendingWake.Add(behaviour);
            }
            else
            {
                Wake(behaviour);
            }
        }

        /// <summary>
        /// Awake (the first time) and OnEnable for a behaviour whose object is active in the hierarchy.
        /// </summary>
        private static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed || behaviour.deferred || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Messages.Send(behaviour, Message.Awake);
            }
            if (behaviour.enabled && !behaviour.enableSent && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableSent = true;
                Messages.Send(behaviour, Message.OnEnable);
            }
        }

        internal static void EndSceneLoad()
        {
            Loading = false;
            MonoBehaviour[] pending = PendingWake.ToArray();
            PendingWake.Clear();
            foreach (MonoBehaviour behaviour in pending)
            {
                behaviour.deferred = false;
                if (behaviour.gameObject.inScene)
                {
                    Wake(behaviour);
                }
            }
        }

        /// <summary>
        /// The active state of gameObject or its parent changed; before tells whether it was active in the
        /// hierarchy.
        /// </summary>
        internal static void ActiveChanged(GameObject gameObject, bool before)
        {
            bool after = gameObject.activeInHierarchy;
            if (after && !before)
            {
                Activated(gameObject);
            }
            else if (before && !after)
            {
                Deactivated(gameObject);
            }
        }

        private static void Activated(GameObject root)
        {
            foreach (GameObject gameObject in Tree(root, true))
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        Wake(behaviour);
                    }
                }
            }
        }

        /// <summary>
        /// root and the objects below it that were active with it stopped being active: their coroutines stop and
        /// their enabled behaviours get OnDisable.
        /// </summary>
        private static void Deactivated(GameObject root)
        {
            List<GameObject> tree = Tree(root, false);
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    component.OnDeactivated();
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        StopCoroutines(behaviour);
                    }
                }
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.enableSent)
                    {
                        behaviour.enableSent = false;
                        Messages.Send(behaviour, Message.OnDisable);
                    }
                }
            }
        }

        /// <summary>
        /// root and, depth first, the objects below it that are active themselves (and, with activeNow, active in
        /// the hierarchy now).
        /// </summary>
        private static List<GameObject> Tree(GameObject root, bool activeNow)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, activeNow, tree);
            return tree;
        }

        private static void Collect(GameObject gameObject, bool activeNow, List<GameObject> tree)
        {
            if (activeNow && !gameObject.activeInHierarchy)
            {
                return;
            }
            tree.Add(gameObject);
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Collect(child.gameObject, activeNow, tree);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (behaviour.enabled)
            {
                if (behaviour.awoken)
                {
                    Wake(behaviour);
                }
            }
            else if (behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Messages.Send(behaviour, Message.OnDisable);
            }
        }

        /// <summary>
        /// The components (or GameObjects) of type T on the active objects of the scene.
        /// </summary>
        internal static IEnumerable<T> FindActive<T>() where T : Object
        {
            foreach (GameObject gameObject in Objects.ToArray())
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (gameObject is T)
                {
                    yield return (T)(Object)gameObject;
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is T)
                    {
                        yield return (T)(Object)component;
                    }
                }
            }
        }

        /// <summary>
        /// The prefab leaves the scene: it becomes an asset that gets no messages.
        /// </summary>
        internal static void MakeAsset(GameObject prefab)
        {
            prefab.transform.Unlink();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(prefab.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                t.gameObject.inScene = false;
                foreach (Component component in t.gameObject.components)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        StopCoroutines(behaviour);
                        behaviour.deferred = false;
                    }
                }
                foreach (Transform child in t.children)
                {
                    stack.Push(child);
                }
            }
            Behaviours.RemoveAll(b => !b.gameObject.inScene);
            PendingWake.RemoveAll(b => !b.gameObject.inScene);
            Invocations.RemoveAll(i => !i.Owner.gameObject.inScene);
        }

        /// <summary>
        /// Runs one frame in the order the engine does.
        /// </summary>
        internal static void RunFrame()
        {
            WaitForRequests();
            Frame++;
            Now = Frame * FrameSeconds;
            CurrentPhase = Phase.Input;
            Input.BeginFrame();
            CurrentPhase = Phase.Start;
            RunStarts();
            CurrentPhase = Phase.FixedUpdate;
            SendAll(Message.FixedUpdate);
            CurrentPhase = Phase.WaitForFixedUpdate;
            ResumeCoroutines(true);
            CurrentPhase = Phase.Mouse;
            SendMouseEvents();
            CurrentPhase = Phase.Update;
            SendAll(Message.Update);
            CurrentPhase = Phase.Coroutines;
            ResumeCoroutines(false);
            CurrentPhase = Phase.LateUpdate;
            SendAll(Message.LateUpdate);
            CurrentPhase = Phase.Invokes;
            RunInvocations();
            CurrentPhase = Phase.OnGUI;
            GUI.Labels.Clear();
            SendAll(Message.OnGUI);
            CurrentPhase = Phase.Destroy;
            DestroyPending();
            Prune();
            CurrentPhase = Phase.Outside;
        }

        /// <summary>
        /// Waits, up to a limit of real time, for the web requests started before this frame.
        /// </summary>
        private static void WaitForRequests()
        {
            if (Requests.Count == 0)
            {
                return;
            }
            DateTime end = DateTime.UtcNow.AddMilliseconds(RequestWaitMilliseconds);
            foreach (WWW request in Requests.ToArray())
            {
                int left = (int)Math.Max(0, (end - DateTime.UtcNow).TotalMilliseconds);
                request.WaitDone(left);
            }
            Requests.Clear();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.awoken && !behaviour.deferred && Runs(behaviour))
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, Message.Start);
                }
            }
        }

        private static void SendAll(Message message)
        {
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (behaviour.started && Runs(behaviour) && Messages.Has(behaviour, message))
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        /// <summary>
        /// OnMouseExit, OnMouseEnter and OnMouseDown for the object whose collider is under touch 0.
        /// </summary>
        private static void SendMouseEvents()
        {
            GameObject hit = null;
            bool touching = Input.touchCount > 0;
            if (touching)
            {
                Camera camera = Camera.main;
                RaycastHit hitInfo;
                if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hitInfo, Mathf.Infinity, camera.cullingMask))
                {
                    hit = hitInfo.collider.gameObject;
                }
            }
            if (hit != hovered)
            {
                if (hovered != null && hovered.activeInHierarchy)
                {
                    SendTo(hovered, Message.OnMouseExit);
                }
                hovered = hit;
                if (hit != null)
                {
                    SendTo(hit, Message.OnMouseEnter);
                }
            }
            if (touching && hit != null && hit.activeInHierarchy && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                SendTo(hit, Message.OnMouseDown);
            }
        }

        private static void SendTo(GameObject gameObject, Message message)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.destroyed && !behaviour.deferred)
                {
                    Messages.Send(behaviour, message);
                }
            }
        }

        private static void RunInvocations()
        {
            foreach (Invocation invocation in Invocations.ToArray())
            {
                if (invocation.Owner.destroyed)
                {
                    Invocations.Remove(invocation);
                }
                else if (Now >= invocation.Due - TimeTolerance)
                {
                    Invocations.Remove(invocation);
                    Messages.Call(invocation.Owner, invocation.Method);
                }
            }
        }

        /// <summary>
        /// Destroys what Destroy was called for, including what gets destroyed meanwhile.
        /// </summary>
        private static void DestroyPending()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] pending = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    if (!obj.destroyed)
                    {
                        DestroyNow(obj);
                    }
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            Component component = obj as Component;
            if (gameObject != null)
            {
                if (gameObject.activeInHierarchy)
                {
                    Deactivated(gameObject);
                }
                gameObject.transform.Unlink();
                MarkDestroyed(gameObject);
            }
            else if (component is Transform)
            {
                return;
            }
            else if (component != null)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    StopCoroutines(behaviour);
                    if (behaviour.enableSent)
                    {
                        behaviour.enableSent = false;
                        Messages.Send(behaviour, Message.OnDisable);
                    }
                }
                else if (component.gameObject.activeInHierarchy)
                {
                    component.OnDeactivated();
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Marks the object, its components and everything below it destroyed.
        /// </summary>
        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    StopCoroutines(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void Prune()
        {
            Objects.RemoveAll(o => o.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
            Coroutines.RemoveAll(c => c.Done);
            Invocations.RemoveAll(i => i.Owner.destroyed);
        }

        /// <summary>
        /// Logs an exception thrown by game code as an error, as the engine does.
        /// </summary>
        internal static void LogException(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message;
            foreach (string line in (e.StackTrace ?? string.Empty).Split('\n'))
            {
                // The frames of the engine's reflection call are not the game's.
                if (line.Trim().Length > 0 && line.IndexOf("System.Reflection.", StringComparison.Ordinal) < 0
                    && line.IndexOf("(wrapper managed-to-native)", StringComparison.Ordinal) < 0)
                {
                    text += "\n" + line.TrimEnd('\r');
                }
            }
            if (e.InnerException != null)
            {
                text += "\n---> " + e.InnerException;
            }
            Debug.LogError(text);
        }
    }
}
