// Stand-in for Unity's UI package (UnityEngine.UI): the graphics, selectables, scroll views and
// layout components the scripts use. Nothing is drawn; values are kept as the package keeps them.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        /// <summary>Kept within 0 to 1, as the package keeps it.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                };
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        Image targetImage;

        public Image image
        {
            get { return targetImage ? targetImage : GetComponent<Image>(); }
            set { targetImage = value; }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain field in this stub: setting it raises no value-changed event, unlike Unity's
        /// Toggle.
        /// </summary>
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Scrollbar : Selectable
    {
        public int numberOfSteps;
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool vertical = true;
        public float verticalNormalizedPosition;
        public float horizontalNormalizedPosition;

        /// <summary>
        /// Empty in this stub, whereas Unity's ScrollRect updates its bounds and scrollbars when
        /// rebuilt.
        /// </summary>
        public void Rebuild(CanvasUpdate executing) { }
    }

    /// <summary>Lays the active children out from the top down, spacing apart.</summary>
    public class VerticalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        public void SetLayoutVertical()
        {
            float y = 0;
            foreach (RectTransform child in transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf))
            {
                child.anchoredPosition = new Vector2(child.anchoredPosition.x, y - child.sizeDelta.y / 2);
                y -= child.sizeDelta.y + spacing;
            }
        }
    }

    public class ContentSizeFitter : MonoBehaviour { }
}
