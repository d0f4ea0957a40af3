/*
 * Shows a small Copy / Cut / All bar over a focused input field while it has a non-empty
 * selection. LateUpdate polls the field every frame, builds the bar the first time it is wanted,
 * and from then on only shows or hides it. Each key stores one action and runs it on click. The
 * actions read the selection from the field's string anchor and focus positions and write to the
 * system clipboard. Copy and Cut end with a bare caret, which hides the bar. All widens the
 * selection, so the bar stays up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Client
{
    /// <summary>
    /// Copy / Cut / All above a text field whose selection is non-empty.
    /// </summary>
    public sealed class ClipboardBar : MonoBehaviour
    {
        private TMP_InputField _field;
        private GameObject _bar;

        private void Awake() => _field = GetComponent<TMP_InputField>();

        // Selection changes come from code as well as keys (SelectAll, Cut),
        // which rules out a hook at any one input; a frame of lag is nothing.
        private void LateUpdate()
        {
            // The bar is wanted only while the field exists, has focus and has at least one
            // selected character.
            bool want = _field != null && _field.isFocused && SelectionLength() > 0;
            // Built lazily and only once; afterwards the same object is toggled.
            if (want && _bar == null) Build();
            if (_bar != null && _bar.activeSelf != want) _bar.SetActive(want);
        }

        /// <summary>
        /// The selection can run backwards, with focus before anchor, so the start is the smaller
        /// of the two.
        /// </summary>
        private int SelectionStart() => Mathf.Min(_field.selectionStringAnchorPosition, _field.selectionStringFocusPosition);
        private int SelectionLength()
        {
            int n = _field.text?.Length ?? 0;
            // Positions are clamped to the text length first. With 5 characters, anchor 7 and
            // focus 2, this gives 5 and 2, so the length is 3.
            int a = Mathf.Clamp(_field.selectionStringAnchorPosition, 0, n), f = Mathf.Clamp(_field.selectionStringFocusPosition, 0, n);
            return Mathf.Abs(a - f);
        }
        private string Selected() => _field.text.Substring(SelectionStart(), SelectionLength());

        /// <summary>
        /// The caret moves to the selection's far end; a selection from 2 to 5 leaves the caret at
        /// 5.
        /// </summary>
        private void Copy() { Clipboard.Set(Selected()); PlaceCaret(SelectionStart() + SelectionLength()); }

        private void Cut()
        {
            // A read-only field cannot lose text, so Cut falls back to a plain copy.
            if (_field.readOnly) { Copy(); return; }   // no edit rights: just copy
            int at = SelectionStart(), len = SelectionLength();
            Clipboard.Set(_field.text.Substring(at, len));
            // After the range is removed, the caret sits where the cut text began.
            _field.text = _field.text.Remove(at, len);
            PlaceCaret(at);
        }

        private void SelectAll()
        {
            _field.selectionStringAnchorPosition = 0;
            _field.selectionStringFocusPosition = _field.text?.Length ?? 0;
            _field.ForceLabelUpdate();
        }

        private void PlaceCaret(int at)
        {
            // Clamped so a position past the text end, such as one left by a shorter text, stays
            // valid.
            _field.stringPosition = Mathf.Clamp(at, 0, _field.text?.Length ?? 0);
            _field.ForceLabelUpdate();
        }

        private void Build()
        {
            var keys = new (string, System.Action)[] { ("Copy", Copy), ("Cut", Cut), ("All", SelectAll) };
            var bg = UiKit.Box(transform, "ClipboardBar", UiKit.Border, true);

            // A canvas child with no Canvas of its own shares its parent's
            // depth and can render behind neighbouring elements. Its own
            // canvas makes it a separate stacking level instead.
            _bar = bg.gameObject;
            var depth = _bar.AddComponent<Canvas>();
            depth.overrideSorting = true;
            depth.sortingOrder = 1000;
            // The nested canvas needs its own raycaster, or its keys would not receive pointer
            // events.
            _bar.AddComponent<GraphicRaycaster>();

            // Three keys of 84 with four gaps of 4 make 252 + 16 = 268 units.
            float w = keys.Length * 84f + (keys.Length + 1) * 4f;
            UiKit.Place(UiKit.Rect(_bar), new Vector2(0, 1), new Vector2(0, 0), new Vector2(0, 6), new Vector2(w, 50));

            for (int i = 0; i < keys.Length; i++)
            {
                var key = UiKit.Box(_bar.transform, "Key", UiKit.PanelLight, true);
                // Each key starts 88 units (84 wide plus a 4 gap) after the previous one: at x 4,
                // 92 and 180.
                UiKit.Place(UiKit.Rect(key.gameObject), new Vector2(0, 0), new Vector2(0, 0), new Vector2(4 + i * 88, 4), new Vector2(84, 42));
                key.gameObject.AddComponent<Key>().Act = keys[i].Item2;
                UiKit.Stretch(UiKit.Rect(UiKit.Label(key.transform, keys[i].Item1, 18, UiKit.Text, TextAlignmentOptions.Center).gameObject), 0f, 0f, 0f, 0f);
            }
        }

        /// <summary>
        /// One per button; it runs its stored action on click and absorbs pointer-down and drag
        /// events.
        /// </summary>
        private sealed class Key : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
        {
            public System.Action Act;
            public void OnPointerDown(PointerEventData d) { }          // needed for the click to register
            public void OnPointerClick(PointerEventData d) => Act?.Invoke();
            // Swallow drags so a drag over a key doesn't reach a draggable parent.
            public void OnBeginDrag(PointerEventData d) { }
            public void OnDrag(PointerEventData d) { }
            public void OnEndDrag(PointerEventData d) { }
        }
    }
}
