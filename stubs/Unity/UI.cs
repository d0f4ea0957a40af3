/*
 * Stand-in for the Unity engine: the UI types the client touches. Event interfaces and event data,
 * images and raycasters that keep their settings, and TextMeshPro's text and input field with its
 * text, focus, caret and selection positions.
 */
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is ignored, while Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 delta { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; } = 1;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public enum Type { Simple, Sliced, Tiled, Filled }
    }

    public class GraphicRaycaster : Behaviour { }
}

namespace TMPro
{
    using UnityEngine;

    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, Left = 513, Center = 514, Right = 516, MidlineLeft = 4097 }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping { get; set; } = true;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>
    /// A text field: focus comes from ActivateInputField, and the caret and selection positions
    /// count characters of the text (the string positions and the caret positions agree).
    /// </summary>
    public class TMP_InputField : MonoBehaviour
    {
        private string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public bool isFocused { get; private set; }
        public bool readOnly { get; set; }
        public int selectionStringAnchorPosition { get; set; }
        public int selectionStringFocusPosition { get; set; }
        public int selectionAnchorPosition { get => selectionStringAnchorPosition; set => selectionStringAnchorPosition = value; }
        public int selectionFocusPosition { get => selectionStringFocusPosition; set => selectionStringFocusPosition = value; }
        public int LabelUpdates { get; private set; }

        /// <summary>Moves the caret there with nothing selected.</summary>
        public int stringPosition
        {
            get => selectionStringFocusPosition;
            set { selectionStringAnchorPosition = value; selectionStringFocusPosition = value; }
        }
        public int caretPosition { get => stringPosition; set => stringPosition = value; }

        /// <summary>
        /// Focus is set at once, while TextMeshPro's field only becomes focused on its next update.
        /// </summary>
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
        /// <summary>
        /// Only counts calls, while TextMeshPro rebuilds the label.
        /// </summary>
        public void ForceLabelUpdate() => LabelUpdates++;
    }
}
