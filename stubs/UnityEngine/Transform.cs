// Part of the stand-in for the Unity engine: Transform (position, rotation, scale and the parent/child hierarchy)
// and RectTransform (the UI's transform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The space a rotation is given in.
    /// </summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>
    /// Position, rotation and scale relative to the parent, and the hierarchy of the scene.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField]
        private Vector3 localPositionValue;
        [SerializeField]
        private Quaternion localRotationValue = Quaternion.identity;
        [SerializeField]
        private Vector3 localScaleValue = Vector3.one;
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        /// <summary>
        /// The local rotation as Euler angles in degrees (0..360).
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        /// <summary>
        /// The scale in the world, the product of the local scales up the hierarchy.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        /// <summary>
        /// The local z axis in the world; setting it turns the transform to look along it.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>
        /// The parent; setting it keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// The child with that name; a path "a/b" goes down several levels. Null when there is none.
        /// </summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.children.Find(child => child.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moves this transform under parent (null: to the root). With worldPositionStays the world position,
        /// rotation and scale are kept, else the local ones.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue || IsAncestorOrSelf(parent))
            {
                return;
            }
            bool before = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScaleValue = parent == null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
            }
            World.ActiveChanged(gameObject, before);
        }

        private bool IsAncestorOrSelf(Transform other)
        {
            for (Transform t = other; t != null; t = t.parentValue)
            {
                if (t == this)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves this transform to the end of its parent's children.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Add(this);
            }
        }

        /// <summary>
        /// The world position of a point given in this transform's space.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentValue == null ? inParent : parentValue.TransformPoint(inParent);
        }

        /// <summary>
        /// The point in this transform's space of a world position.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            return Vector3.Divide(Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue), localScaleValue);
        }

        /// <summary>
        /// The vector in this transform's space of a world vector (scale included).
        /// </summary>
        internal Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 inParent = parentValue == null ? vector : parentValue.InverseTransformVector(vector);
            return Vector3.Divide(Quaternion.Inverse(localRotationValue) * inParent, localScaleValue);
        }

        /// <summary>
        /// True when some scale up the hierarchy is zero on an axis: the space is flat.
        /// </summary>
        internal bool IsFlat()
        {
            for (Transform t = this; t != null; t = t.parentValue)
            {
                if (t.localScaleValue.x == 0 || t.localScaleValue.y == 0 || t.localScaleValue.z == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rotates by angle degrees around axis, given in this transform's space or the world's.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Turn(Quaternion.AngleAxis(angle, axis), relativeTo);
        }

        /// <summary>
        /// Rotates by Euler angles in degrees (z, then x, then y).
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Turn(Quaternion.Euler(xAngle, yAngle, zAngle), relativeTo);
        }

        private void Turn(Quaternion turn, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                localRotationValue = localRotationValue * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>
        /// Rotates by angle degrees around the world axis through point, moving the position with it.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        /// <summary>
        /// The engine's old overload: rotates by angle in radians around the world axis through the position.
        /// </summary>
        [Obsolete("Use Transform.Rotate instead.")]
        public void RotateAround(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
        }

        /// <summary>
        /// This transform takes the place of other in the hierarchy, with its local values and children.
        /// </summary>
        internal void TakeOver(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
            parentValue = other.parentValue;
            if (parentValue != null)
            {
                parentValue.children[parentValue.children.IndexOf(other)] = this;
            }
            children.AddRange(other.children);
            foreach (Transform child in children)
            {
                child.parentValue = this;
            }
            other.children.Clear();
            other.parentValue = null;
        }

        /// <summary>
        /// Links a copy under parent without any message; used while Instantiate builds a copy.
        /// </summary>
        internal void LinkCopy(Transform parent)
        {
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        /// <summary>
        /// Unlinks from the parent without any message.
        /// </summary>
        internal void Unlink()
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue = null;
            }
        }
    }

    /// <summary>
    /// The transform of UI objects: also a size and a position relative to the anchors.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 sizeDeltaValue;
        [SerializeField]
        private Vector2 anchoredPositionValue;

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return anchoredPositionValue; }
            set { anchoredPositionValue = value; }
        }
    }
}
