// Stand-in for the Unity engine (UnityEngine.UI and Canvas): plain UI components that keep their state.
// Written for this project.
namespace UnityEngine
{
    /// <summary>
    /// UI components that only keep the values they are given. Slider clamps its value into the
    /// min–max range but raises no change event.
    /// </summary>
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        internal string value = string.Empty;
        public string text { get { return value; } set { this.value = value ?? string.Empty; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return (targetGraphic as Image) ?? GetComponent<Image>(); } set { targetGraphic = value; } }
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        internal float current;
        public float minValue = 0f;
        public float maxValue = 1f;
        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
