// Stand-in for Unity's UI packages: UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events and
// TextMeshPro (TMPro). Components hold their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool fillClockwise { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Scrollbar : MonoBehaviour
    {
        float current;
        /// <summary>
        /// Setting value here only clamps and stores it, while Unity's Scrollbar also raises
        /// onValueChanged when the value changes.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public Scrollbar horizontalScrollbar { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public int constraintCount { get; set; } = 2;
    }

    public class Toggle : MonoBehaviour
    {
        /// <summary>
        /// isOn here only stores the flag, while Unity's Toggle also raises onValueChanged when it
        /// changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        string value = "";
        public enum ContentType { Standard, Password = 7 }
        public ContentType contentType { get; set; }
        /// <summary>What the field's label shows: stars for a password, as of the last text change or ForceLabelUpdate.</summary>
        public string displayedText { get; private set; } = "";
        public string text { get => value; set { this.value = value ?? ""; ForceLabelUpdate(); } }
        public void ForceLabelUpdate() => displayedText = contentType == ContentType.Password ? new string('*', value.Length) : value;
    }
}
