// Part of the stand-in for the Unity engine: the rendering objects (meshes, materials, shaders, renderers, sprites,
// line renderers, particle systems, the immediate GUI). Nothing is drawn headless; they hold what the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A mesh; only its name matters here.
    /// </summary>
    public sealed class Mesh : Object
    {
    }

    /// <summary>
    /// A shader, found by name.
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// The shader of that name (the same object for the same name).
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                shaders.Add(name, shader);
            }
            return shader;
        }
    }

    /// <summary>
    /// A material: a shader and a colour.
    /// </summary>
    public sealed class Material : Object
    {
        private readonly Shader shader;
        private Color colorValue = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    /// <summary>
    /// Draws an object with a material.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField]
        private bool enabledValue = true;
        [SerializeField]
        private Material sharedMaterialValue;
        [SerializeField]
        private int sortingOrderValue;
        private bool ownsMaterial;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        /// <summary>
        /// The material of this renderer alone: on first read a shared material is copied, as the engine does, so
        /// that changing it changes only this object.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterialValue != null)
                {
                    sharedMaterialValue = (Material)sharedMaterialValue.CloneShallow();
                    sharedMaterialValue.name = sharedMaterialValue.name + " (Instance)";
                    ownsMaterial = true;
                }
                return sharedMaterialValue;
            }
            set
            {
                sharedMaterialValue = value;
                ownsMaterial = false;
            }
        }

        public int sortingOrder
        {
            get { return sortingOrderValue; }
            set { sortingOrderValue = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Holds the mesh a MeshRenderer draws.
    /// </summary>
    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh meshValue;

        public Mesh mesh
        {
            get { return meshValue; }
            set { meshValue = value; }
        }
    }

    /// <summary>
    /// Draws a sprite tinted with a colour.
    /// </summary>
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Color colorValue = Color.white;

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    /// <summary>
    /// A rectangle of a texture to draw.
    /// </summary>
    public sealed class Sprite : Object
    {
        /// <summary>
        /// A sprite of the rect of texture with the pivot (0..1 of the rect).
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }
    }

    /// <summary>
    /// The engine's old screen overlay: a texture over a pixel rectangle, tinted with a colour.
    /// </summary>
    public sealed class GUITexture : Behaviour
    {
        [SerializeField]
        private Texture textureValue;
        [SerializeField]
        private Rect pixelInsetValue;
        [SerializeField]
        private Color colorValue = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        public Texture texture
        {
            get { return textureValue; }
            set { textureValue = value; }
        }

        public Rect pixelInset
        {
            get { return pixelInsetValue; }
            set { pixelInsetValue = value; }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    /// <summary>
    /// Draws a line through points, with a width and colour at each end.
    /// </summary>
    public sealed class LineRenderer : Renderer
    {
        [SerializeField]
        private float startWidth = 1;
        [SerializeField]
        private float endWidth = 1;
        [SerializeField]
        private Color startColor = Color.white;
        [SerializeField]
        private Color endColor = Color.white;
        [SerializeField]
        private Vector3[] positions = new Vector3[0];

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        /// <summary>
        /// Sets the number of points; points kept keep their positions.
        /// </summary>
        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    /// <summary>
    /// Emits particles while playing.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float timeValue;
        [SerializeField]
        private float emissionRateValue = 10;
        private bool playing;

        /// <summary>
        /// The playback position in seconds.
        /// </summary>
        public float time
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        /// <summary>
        /// Particles emitted per second.
        /// </summary>
        public float emissionRate
        {
            get { return emissionRateValue; }
            set { emissionRateValue = value; }
        }

        /// <summary>
        /// True from Play until Stop while the object is active.
        /// </summary>
        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void OnDeactivated()
        {
            playing = false;
        }
    }

    /// <summary>
    /// Draws a particle system's particles.
    /// </summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>
    /// The immediate-mode GUI; there is no screen to draw on or click, so the labels of the last OnGUI pass are kept
    /// for the host to read.
    /// </summary>
    public static class GUI
    {
        internal static readonly List<string> Labels = new List<string>();

        /// <summary>
        /// A button; never clicked, so false.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }

        /// <summary>
        /// A label, kept as its text.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            Labels.Add(text);
        }
    }
}
