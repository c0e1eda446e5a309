// Part of the stand-in for the Unity engine: Object, the base of everything the engine owns (copying, destroying,
// finding, and the engine's null test: a destroyed object compares equal to null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object equals null and converts to false.
    /// </summary>
    public class Object
    {
        private static int lastId;

        private int id = ++lastId;
        private string objectName = string.Empty;
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        /// <summary>
        /// A copy of original: for a GameObject or a component, its whole object with children, components and
        /// serialized fields (references inside the copy point into the copy), placed where the original is.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        /// <summary>
        /// A copy of original at position and rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, new Pose(position, rotation));
        }

        /// <summary>
        /// A copy of original under parent, keeping the original's local position, rotation and scale.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null);
        }

        /// <summary>
        /// Destroys obj at the end of the frame: a GameObject with its children, or a component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj))
            {
                World.PendingDestroy.Add(obj);
            }
        }

        /// <summary>
        /// Keeps the object when a scene is loaded; no scene is ever loaded here, so it stays anyway.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// The first component (or GameObject) of type T on an active object of the scene, else null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in World.FindActive<T>())
            {
                return found;
            }
            return null;
        }

        /// <summary>
        /// Every component (or GameObject) of type T on the active objects of the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(World.FindActive<T>()).ToArray();
        }

        internal static bool Alive(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
        }

        /// <summary>
        /// A shallow copy with its own identity, for objects that are not GameObjects or components.
        /// </summary>
        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            copy.destroyed = false;
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a);
            bool bNull = !Alive(b);
            if (aNull || bNull)
            {
                return aNull && bNull && ((object)a == null || (object)b == null || ReferenceEquals(a, b));
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return Alive(obj);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return Alive(this) ? name + " (" + GetType().FullName + ")" : "null";
        }
    }

    /// <summary>
    /// A position with a rotation, where Instantiate places a copy.
    /// </summary>
    internal struct Pose
    {
        internal readonly Vector3 Position;
        internal readonly Quaternion Rotation;

        internal Pose(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }
    }
}
