// Part of the stand-in for the Unity engine: Camera, the mapping between the screen and the world (the screen's
// right and up are the camera transform's right and up).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A camera: orthographic (as the game uses it) or perspective with a 60 degree vertical field of view.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;
        private const float FieldOfView = 60f;

        [SerializeField]
        private bool orthographicValue;
        [SerializeField]
        private float orthographicSizeValue = 5;
        [SerializeField]
        private float depthValue;
        [SerializeField]
        private int cullingMaskValue = -1;

        /// <summary>
        /// The enabled camera tagged "MainCamera" on an active object, else null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in World.FindActive<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return orthographicValue; }
            set { orthographicValue = value; }
        }

        /// <summary>
        /// Half the height of the view in world units, when orthographic.
        /// </summary>
        public float orthographicSize
        {
            get { return orthographicSizeValue; }
            set { orthographicSizeValue = value; }
        }

        /// <summary>
        /// Width over height of the screen.
        /// </summary>
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public float depth
        {
            get { return depthValue; }
            set { depthValue = value; }
        }

        public int cullingMask
        {
            get { return cullingMaskValue; }
            set { cullingMaskValue = value; }
        }

        /// <summary>
        /// The ray from the near plane through the screen point (pixels from the bottom left).
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 through = Through(position);
            Vector3 forward = transform.forward;
            if (orthographicValue)
            {
                return new Ray(transform.position + through + forward * NearClipPlane, forward);
            }
            Vector3 direction = forward + through;
            return new Ray(transform.position + direction * NearClipPlane, direction);
        }

        /// <summary>
        /// The world point at the screen point and position.z world units in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 through = Through(position);
            Vector3 forward = transform.forward;
            if (orthographicValue)
            {
                return transform.position + through + forward * position.z;
            }
            return transform.position + (forward + through) * position.z;
        }

        /// <summary>
        /// The screen point (pixels from the bottom left) of a world point; z is its distance in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float z = Vector3.Dot(offset, transform.forward);
            float halfHeight = orthographicValue ? orthographicSizeValue : z * HalfHeightPerDistance;
            float x = Vector3.Dot(offset, transform.right) / (halfHeight * aspect);
            float y = Vector3.Dot(offset, transform.up) / halfHeight;
            return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, z);
        }

        private static float HalfHeightPerDistance
        {
            get { return (float)Math.Tan(FieldOfView * Math.PI / 360.0); }
        }

        /// <summary>
        /// The offset in the view plane of a screen point: in world units when orthographic, per unit of distance
        /// otherwise.
        /// </summary>
        private Vector3 Through(Vector3 screen)
        {
            float halfHeight = orthographicValue ? orthographicSizeValue : HalfHeightPerDistance;
            float x = (screen.x / Screen.width * 2 - 1) * halfHeight * aspect;
            float y = (screen.y / Screen.height * 2 - 1) * halfHeight;
            return transform.right * x + transform.up * y;
        }
    }
}
