/*
 * One key binding: a key plus the modifiers that must be held with it (shift, ctrl, or alt, which
 * the web build uses where a browser keeps ctrl). Save writes it as text without '|', Load reads
 * that text back, and Down and Held poll Input for this frame.
 */
using System;
using UnityEngine;

namespace Game.Client
{
    public struct KeyBind : IEquatable<KeyBind>
    {
        public readonly KeyCode Key;
        public readonly bool Shift, Ctrl, Alt;

        public KeyBind(KeyCode key, bool shift = false, bool ctrl = false, bool alt = false)
        {
            Key = key;
            Shift = shift;
            Ctrl = ctrl;
            Alt = alt;
        }

        /// <summary>No key: the cleared slot.</summary>
        public static KeyBind None => default(KeyBind);
        public bool IsNone => Key == KeyCode.None;

        /// <summary>Modifiers as prefixes, then the key: "shift+Alpha1"; "" for None.</summary>
        public string Save()
        {
            if (IsNone) return "";
            return (Shift ? "shift+" : "") + (Ctrl ? "ctrl+" : "") + (Alt ? "alt+" : "") + Key;
        }

        /// <summary>Reads Save's text; empty or unknown text gives None.</summary>
        public static KeyBind Load(string s)
        {
            if (string.IsNullOrEmpty(s)) return None;
            string[] parts = s.Split('+');
            KeyCode key;
            if (!Enum.TryParse(parts[parts.Length - 1], out key)) return None;
            bool shift = false, ctrl = false, alt = false;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (parts[i] == "shift") shift = true;
                else if (parts[i] == "ctrl") ctrl = true;
                else if (parts[i] == "alt") alt = true;
            }
            return new KeyBind(key, shift, ctrl, alt);
        }

        /// <summary>The key went down this frame with exactly these modifiers held.</summary>
        public bool Down() => !IsNone && Input.GetKeyDown(Key) && Modifiers();

        /// <summary>The key is held with exactly these modifiers.</summary>
        public bool Held() => !IsNone && Input.GetKey(Key) && Modifiers();

        private bool Modifiers()
        {
            bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)
                || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand);
            bool alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.AltGr);
            return shift == Shift && ctrl == Ctrl && alt == Alt;
        }

        public bool Equals(KeyBind other) => Key == other.Key && Shift == other.Shift && Ctrl == other.Ctrl && Alt == other.Alt;
        public override bool Equals(object obj) => obj is KeyBind other && Equals(other);
        public override int GetHashCode() => ((int)Key * 8) + (Shift ? 1 : 0) + (Ctrl ? 2 : 0) + (Alt ? 4 : 0);
        public override string ToString() => IsNone ? "None" : Save();
    }
}
