/*
 * When the input field on this object is selected by navigation rather than by a pointer, waits
 * one frame and then moves the caret to the end of the text. It also collapses any selection to
 * that point. OnSelect only schedules the work, and the coroutine does the moving once the field
 * has settled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Client
{
    /// <summary>
    /// Puts the text caret at the end whenever the field is selected by
    /// keyboard/controller navigation. Clicking still places it by hand.
    /// </summary>
    public sealed class CaretToEnd : MonoBehaviour, ISelectHandler
    {
        private TMP_InputField _field;

        private void Awake() => _field = GetComponent<TMP_InputField>();

        public void OnSelect(BaseEventData data)
        {
            // Pointer selection places the caret itself, so leave the click alone.
            if (!isActiveAndEnabled || data is PointerEventData) return;
            // Cancels a placement still waiting from an earlier selection, so only the latest
            // selection moves the caret.
            StopAllCoroutines();
            StartCoroutine(PlaceCaret());
        }

        private System.Collections.IEnumerator PlaceCaret()
        {
            // Wait a frame so the field has finished its own selection handling.
            yield return null;
            if (_field == null) yield break;
            // Null text counts as empty, so the caret lands at 0.
            int end = _field.text?.Length ?? 0;
            _field.caretPosition = end;
            _field.stringPosition = end;
            // Setting anchor and focus to the same end position leaves nothing highlighted.
            _field.selectionAnchorPosition = end;
            _field.selectionFocusPosition = end;
            _field.ForceLabelUpdate();
        }
    }
}
