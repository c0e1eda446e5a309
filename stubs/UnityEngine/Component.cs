// Part of the stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (a component that
// can be enabled and disabled).
namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        private GameObject owner;

        internal void Bind(GameObject gameObject)
        {
            owner = gameObject;
        }

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        internal override string GetName()
        {
            return owner != null ? owner.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Called when the object stops being active in the hierarchy or is destroyed.
        /// </summary>
        internal virtual void OnDeactivated()
        {
        }
    }

    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField]
        private bool enabledValue = true;

        /// <summary>
        /// Enabling a behaviour of an active object sends it OnEnable, disabling sends OnDisable.
        /// </summary>
        public bool enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null)
                {
                    World.EnabledChanged(behaviour);
                }
            }
        }

    }
}
