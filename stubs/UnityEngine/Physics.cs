// Part of the stand-in for the Unity engine: physics queries (Physics.Raycast against box colliders), colliders,
// layers and layer masks.
namespace UnityEngine
{
    /// <summary>
    /// Ray casts against the enabled box colliders of the active objects of the scene.
    /// </summary>
    public static class Physics
    {
        /// <summary>
        /// The nearest collider the ray enters within maxDistance whose object's layer is in layerMask. A collider
        /// the ray starts inside is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in World.FindActive<Collider>())
            {
                float distance;
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Raycast(ray, maxDistance, out distance) && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit(collider, ray.origin + ray.direction * distance, distance);
                }
            }
            return found;
        }
    }

    /// <summary>
    /// What a ray cast hit.
    /// </summary>
    public struct RaycastHit
    {
        private Collider colliderValue;
        private Vector3 pointValue;
        private float distanceValue;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            colliderValue = collider;
            pointValue = point;
            distanceValue = distance;
        }

        public Collider collider { get { return colliderValue; } }
        public Vector3 point { get { return pointValue; } }
        public float distance { get { return distanceValue; } }
    }

    /// <summary>
    /// The shape of an object for ray casts and taps.
    /// </summary>
    public abstract class Collider : Component
    {
        [SerializeField]
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        /// <summary>
        /// The box in the world that holds the collider.
        /// </summary>
        public abstract Bounds bounds { get; }

        /// <summary>
        /// The distance along the ray at which it enters the collider, if within maxDistance.
        /// </summary>
        internal abstract bool Raycast(Ray ray, float maxDistance, out float distance);
    }

    /// <summary>
    /// A box given in the object's space: it turns and scales with the object.
    /// </summary>
    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 centerValue;
        [SerializeField]
        private Vector3 sizeValue = Vector3.one;

        public Vector3 center
        {
            get { return centerValue; }
            set { centerValue = value; }
        }

        public Vector3 size
        {
            get { return sizeValue; }
            set { sizeValue = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 half = sizeValue * 0.5f;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = centerValue + new Vector3(
                        (corner & 1) == 0 ? -half.x : half.x,
                        (corner & 2) == 0 ? -half.y : half.y,
                        (corner & 4) == 0 ? -half.z : half.z);
                    Vector3 world = transform.TransformPoint(local);
                    for (int axis = 0; axis < 3; axis++)
                    {
                        min[axis] = Mathf.Min(min[axis], world[axis]);
                        max[axis] = Mathf.Max(max[axis], world[axis]);
                    }
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal override bool Raycast(Ray ray, float maxDistance, out float distance)
        {
            distance = 0;
            if (transform.IsFlat())
            {
                return false;
            }
            // The ray in the box's space; a point's parameter along it stays the world distance.
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformVector(ray.direction);
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float half = Mathf.Abs(sizeValue[axis]) * 0.5f;
                float min = centerValue[axis] - half;
                float max = centerValue[axis] + half;
                if (Mathf.Abs(direction[axis]) < 1e-12f)
                {
                    if (origin[axis] < min || origin[axis] > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - origin[axis]) / direction[axis];
                float t2 = (max - origin[axis]) / direction[axis];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                if (enter > exit)
                {
                    return false;
                }
            }
            if (enter < 0 || enter > maxDistance)
            {
                return false;
            }
            distance = enter;
            return true;
        }
    }

    /// <summary>
    /// A set of layers as a bit mask; converts to and from int.
    /// </summary>
    public struct LayerMask
    {
        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask layerMask)
        {
            return layerMask.mask;
        }

        public static implicit operator LayerMask(int value)
        {
            LayerMask layerMask;
            layerMask.mask = value;
            return layerMask;
        }

        /// <summary>
        /// The number of a built-in layer by name; -1 for an unknown name.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
