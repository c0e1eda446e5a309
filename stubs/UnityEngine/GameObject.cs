// Part of the stand-in for the Unity engine: GameObject, the scene object that holds a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene (or of a prefab): a Transform, components, an active flag, a tag and a layer.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private Transform transformValue;
        private bool activeSelfValue = true;

        /// <summary>
        /// In the scene; false for a prefab registered as an asset and for a copy still being built.
        /// </summary>
        internal bool inScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        /// <summary>
        /// A new object with the given components; typeof(RectTransform) among them gives it a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            transformValue = (Transform)Activator.CreateInstance(transformType, true);
            transformValue.Bind(this);
            components.Add(transformValue);
            if (register)
            {
                World.AddObject(this);
            }
        }

        public Transform transform { get { return transformValue; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfValue; } }

        /// <summary>
        /// Active itself, with every parent active, and in the scene.
        /// </summary>
        public bool activeInHierarchy { get { return inScene && !destroyed && ActiveInTree; } }

        /// <summary>
        /// Active itself with every parent active (also for prefabs).
        /// </summary>
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Activates or deactivates the object; its behaviours get Awake/OnEnable or OnDisable as their active state
        /// in the hierarchy changes, and deactivation stops their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfValue = value;
            World.ActiveChanged(this, before);
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelfValue = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds a component of the type; on an active object a behaviour gets Awake and OnEnable at once (after the
        /// scene load when one is in progress). A RectTransform replaces the Transform.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                return ReplaceTransform();
            }
            if (componentType == typeof(Transform))
            {
                return transformValue;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(component, 0);
            component.Bind(this);
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && inScene)
            {
                World.AddBehaviour(behaviour);
            }
            return component;
        }

        private Transform ReplaceTransform()
        {
            if (transformValue is RectTransform)
            {
                return transformValue;
            }
            Transform old = transformValue;
            RectTransform replacement = new RectTransform();
            replacement.Bind(this);
            replacement.TakeOver(old);
            transformValue = replacement;
            components[0] = replacement;
            old.destroyed = true;
            return replacement;
        }

        internal void AttachCopy(Component component)
        {
            component.Bind(this);
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// The first T on this object or below it, looking only at active objects (depth first).
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            foreach (T found in FindInChildren<T>(false))
            {
                return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>
        /// Every T on this object and below it (depth first); inactive objects only with includeInactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return new List<T>(FindInChildren<T>(includeInactive)).ToArray();
        }

        private IEnumerable<T> FindInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !ActiveInTree)
            {
                yield break;
            }
            foreach (Component component in components.ToArray())
            {
                if (component is T)
                {
                    yield return (T)(object)component;
                }
            }
            foreach (Transform child in transformValue.children.ToArray())
            {
                foreach (T found in child.gameObject.FindInChildren<T>(includeInactive))
                {
                    yield return found;
                }
            }
        }
    }
}
