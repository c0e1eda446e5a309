// Part of the stand-in for the Unity engine: EngineHost, the host side of the engine, which the device (player/)
// and the tests drive: the frame loop, the input, the scene load, the prefab registry and the log.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The host side of the engine stand-in: what the device (player/) and the tests drive.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// Time.deltaTime and Time.fixedDeltaTime of every frame (one FixedUpdate per frame).
        /// </summary>
        public const float FrameTime = 0.02f;

        private static readonly List<string> log = new List<string>();
        private static string resourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        /// <summary>
        /// Raised for each logged line.
        /// </summary>
        public static event Action<string> LogMessage;

        /// <summary>
        /// Empty world, time 0, frame 0, input cleared, log cleared, Random seeded 0, PlayerPrefs loaded from that
        /// folder (Application.persistentDataPath). Objects of the world before are destroyed.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            World.Reset();
            Resources.Reset();
            Input.Reset();
            UnityEngine.Random.Seed(0);
            lock (log)
            {
                log.Clear();
            }
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load(persistentDataPath);
        }

        /// <summary>
        /// Folder of the TextAssets: &lt;AppDomain base dir&gt;/Resources.
        /// </summary>
        public static string ResourcesPath
        {
            get { return resourcesPath; }
        }

        /// <summary>
        /// Objects and components created from now on get no Awake/OnEnable yet.
        /// </summary>
        public static void BeginSceneLoad()
        {
            World.Loading = true;
        }

        /// <summary>
        /// Awake, then OnEnable, for each active component created since BeginSceneLoad (creation order).
        /// </summary>
        public static void EndSceneLoad()
        {
            World.EndSceneLoad();
        }

        /// <summary>
        /// The prefab leaves the scene and becomes an asset for Resources.Load/LoadAll under path.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            World.MakeAsset(prefab);
            Resources.Register(path, prefab);
        }

        /// <summary>
        /// Runs frames; each first waits (up to 10 s real time) for the web requests started before it.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                World.RunFrame();
            }
        }

        /// <summary>
        /// Steps until Time.time has advanced by seconds.
        /// </summary>
        public static void Wait(float seconds)
        {
            double end = World.Now + seconds;
            while (World.Now < end - World.TimeTolerance)
            {
                World.RunFrame();
            }
        }

        /// <summary>
        /// Next frame: touch 0 Began there; later frames Stationary until moved or ended.
        /// </summary>
        public static void TouchBegin(Vector2 screenPoint)
        {
            Input.QueueTouchBegin(screenPoint);
        }

        /// <summary>
        /// Next frame: touch 0 Moved to that point.
        /// </summary>
        public static void TouchMove(Vector2 screenPoint)
        {
            Input.QueueTouchMove(screenPoint);
        }

        /// <summary>
        /// Next frame: touch 0 Ended at its last point; then there is no touch.
        /// </summary>
        public static void TouchEnd()
        {
            Input.QueueTouchEnd();
        }

        /// <summary>
        /// The key is held from the next frame (GetKeyDown true in that frame).
        /// </summary>
        public static void KeyDown(KeyCode key)
        {
            Input.QueueKey(key, true);
        }

        /// <summary>
        /// The key is released in the next frame (GetKeyUp true in that frame).
        /// </summary>
        public static void KeyUp(KeyCode key)
        {
            Input.QueueKey(key, false);
        }

        /// <summary>
        /// A tap on the target: TouchBegin(ScreenPoint(target)); Step(); TouchEnd(); Step().
        /// </summary>
        public static void Tap(GameObject target)
        {
            TouchBegin(ScreenPoint(target));
            Step();
            TouchEnd();
            Step();
        }

        /// <summary>
        /// A swipe: Begin at from, Step, moveFrames times (Move a step further towards to, Step), End, Step.
        /// </summary>
        public static void Swipe(Vector2 from, Vector2 to, int moveFrames = 4)
        {
            TouchBegin(from);
            Step();
            for (int i = 1; i <= moveFrames; i++)
            {
                TouchMove(Vector2.Lerp(from, to, i / (float)moveFrames));
                Step();
            }
            TouchEnd();
            Step();
        }

        /// <summary>
        /// The screen point of the centre of the target's collider bounds (or of its position) through Camera.main.
        /// </summary>
        public static Vector2 ScreenPoint(GameObject target)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return Vector2.zero;
            }
            Collider collider = target.GetComponent<Collider>();
            return camera.WorldToScreenPoint(collider != null ? collider.bounds.center : target.transform.position);
        }

        /// <summary>
        /// The first active scene object with that name, else null.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in World.Objects.ToArray())
            {
                if (gameObject.activeInHierarchy && gameObject.name == name)
                {
                    return gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Every live scene object, active or not, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return World.Objects.FindAll(gameObject => gameObject.inScene && !gameObject.destroyed); }
        }

        /// <summary>
        /// Every line logged since Reset ("Log: ...", "Warning: ...", "Error: ...").
        /// </summary>
        public static List<string> Log
        {
            get { return log; }
        }

        /// <summary>
        /// The texts of the labels drawn by the last frame's OnGUI.
        /// </summary>
        public static IEnumerable<string> GuiLabels
        {
            get { return GUI.Labels; }
        }

        /// <summary>
        /// The app quits: PlayerPrefs are saved.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
        }

        internal static void Write(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
            Action<string> handler = LogMessage;
            if (handler != null)
            {
                handler(line);
            }
        }
    }
}
