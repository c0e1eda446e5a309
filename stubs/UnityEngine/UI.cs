// Part of the stand-in for the Unity engine: the UI components (UnityEngine.UI: Graphic, Text, Image, Slider,
// Mask, CanvasScaler). They hold what the game shows; nothing is drawn headless.
namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the UI elements that are drawn in a colour.
    /// </summary>
    public class Graphic : MonoBehaviour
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
    /// A text on the UI.
    /// </summary>
    public class Text : Graphic
    {
        [SerializeField]
        private string textValue = string.Empty;
        [SerializeField]
        private int fontSizeValue = 14;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return fontSizeValue; }
            set { fontSizeValue = value; }
        }
    }

    /// <summary>
    /// A sprite on the UI.
    /// </summary>
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite spriteValue;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }
    }

    /// <summary>
    /// A bar filled to a value 0..1.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        [SerializeField]
        private float valueField;
        [SerializeField]
        private RectTransform fillRectValue;

        /// <summary>
        /// The fill, clamped to 0..1.
        /// </summary>
        public float value
        {
            get { return valueField; }
            set { valueField = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// The part that shows the fill.
        /// </summary>
        public RectTransform fillRect
        {
            get { return fillRectValue; }
            set { fillRectValue = value; }
        }
    }

    /// <summary>
    /// Clips the UI below it to its own graphic while enabled.
    /// </summary>
    public class Mask : MonoBehaviour
    {
    }

    /// <summary>
    /// Scales the whole UI of a canvas.
    /// </summary>
    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField]
        private float scaleFactorValue = 1;

        public float scaleFactor
        {
            get { return scaleFactorValue; }
            set { scaleFactorValue = value; }
        }
    }
}
