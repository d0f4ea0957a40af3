/*
 * Writes text to the system copy buffer, storing an empty string when given null.
 */
using UnityEngine;

namespace Game.Client
{
    /// <summary>
    /// Writes text to the system clipboard; null is stored as empty text.
    /// </summary>
    public static class Clipboard
    {
        public static void Set(string text)
        {
            GUIUtility.systemCopyBuffer = text ?? "";
        }
    }
}
