/*
 * Keeps a registry of rebindable actions, each with two key slots, and stores the choices in
 * PlayerPrefs. The static constructor registers every action in display order through Add, which
 * fills both the ordered All list and the ById lookup. It then loads each action's saved keys, or
 * its defaults if none were saved. Game code polls Down and Held by id. A rebinding screen can
 * wait on PressedThisFrame and then call Bind, which also removes the same key from any other
 * action; ResetAll discards every saved choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Client
{
    public static class KeyBindings
    {
        public const string PrefPrefix = "keys.";
        public const int BarSlots = 10;

        /// <summary>
        /// One rebindable action. Defaults and Keys always have two entries, and Defaults[1] is
        /// default(KeyBind) when Add was given only one default.
        /// </summary>
        public sealed class KeyAction
        {
            public string Id;
            public string Name;
            public string Group;
            public KeyBind[] Defaults;
            public KeyBind[] Keys = new KeyBind[2];
        }

        /// <summary>
        /// Filled once by the static constructor in registration order: movement, three bars of ten
        /// squares, bar paging, windows, then chat.
        /// </summary>
        public static readonly List<KeyAction> All = new List<KeyAction>();
        /// <summary>
        /// Holds the same objects as All, keyed by Id. A repeated id would overwrite this entry but
        /// still add a second entry to All.
        /// </summary>
        static readonly Dictionary<string, KeyAction> ById = new Dictionary<string, KeyAction>();

        public const string MoveForward = "move.fwd", MoveBack = "move.back", MoveLeft = "move.left", MoveRight = "move.right";
        public const string PageNext = "bar.page.next", PagePrev = "bar.page.prev";
        public const string Bag = "win.bag", Character = "win.char", Skills = "win.skills";
        public const string Map = "win.map", Quests = "win.quests", Menu = "win.menu";
        public const string Chat = "chat";

        /// <summary>
        /// For example, bar 1 with index 3 gives "bar1.3". The id is also the PlayerPrefs key
        /// suffix, so changing its format leaves earlier saved bindings unread.
        /// </summary>
        public static string BarSlot(int bar, int index)
        {
            return "bar" + bar + "." + index;
        }

        /// <summary>
        /// Maps a square to the number row: squares 0 to 8 give Alpha1 to Alpha9 and square 9 gives
        /// Alpha0, following the keyboard's 1-to-0 order. A negative square falls back to square 0.
        /// Only the first true flag counts, and it is passed as the second, third or fourth KeyBind
        /// constructor argument.
        /// </summary>
        static KeyBind BarKey(bool shift, bool ctrl, bool web, int square = -1)
        {
            int n = square >= 0 ? square : 0;
            KeyCode key = n == 9 ? KeyCode.Alpha0 : (KeyCode)(KeyCode.Alpha1 + n);
            if (shift) return new KeyBind(key, true);
            if (ctrl) return new KeyBind(key, false, true);
            if (web) return new KeyBind(key, false, false, true);
            return new KeyBind(key);
        }

        static KeyBindings()
        {
            Add(MoveForward, "Move forward", "Movement", new KeyBind(KeyCode.W),    new KeyBind(KeyCode.UpArrow));
            Add(MoveBack,    "Move back",    "Movement", new KeyBind(KeyCode.S),    new KeyBind(KeyCode.DownArrow));
            Add(MoveLeft,    "Move left",    "Movement", new KeyBind(KeyCode.A),    new KeyBind(KeyCode.LeftArrow));
            Add(MoveRight,   "Move right",   "Movement", new KeyBind(KeyCode.D),    new KeyBind(KeyCode.RightArrow));

            // Bar 0 uses plain digits and bar 1 passes shift. Bar 2 passes ctrl on desktop and the
            // web flag instead on WebGL.
            bool web = Application.platform == RuntimePlatform.WebGLPlayer;
            string[] layer = { "Main bar", "Extra bar 1", "Extra bar 2" };
            for (int b = 0; b < 3; b++)
                for (int n = 0; n < BarSlots; n++)
                    Add(BarSlot(b, n), layer[b] + " — square " + (n + 1), layer[b], BarKey(b == 1, b == 2 && !web, b == 2 && web, n));

            Add(PageNext, "Next bar page",     "Skill bar", new KeyBind(KeyCode.PageDown));
            Add(PagePrev, "Previous bar page", "Skill bar", new KeyBind(KeyCode.PageUp));

            Add(Bag,       "Bag",        "Windows", new KeyBind(KeyCode.B));
            Add(Character, "Character",  "Windows", new KeyBind(KeyCode.C));
            Add(Skills,    "Skills",     "Windows", new KeyBind(KeyCode.K));
            Add(Quests,    "Quests",     "Windows", new KeyBind(KeyCode.L));
            Add(Menu,      "Menu",       "Windows", new KeyBind(KeyCode.M));
            Add(Map,       "World map",  "Windows", new KeyBind(KeyCode.N));

            Add(Chat, "Type in chat", "Windows", new KeyBind(KeyCode.Return), new KeyBind(KeyCode.KeypadEnter));

            // Runs after every Add, so all actions exist before any saved value is read.
            foreach (KeyAction a in All) LoadOne(a);
        }

        static void Add(string id, string name, string group, KeyBind first, KeyBind second = default(KeyBind))
        {
            var a = new KeyAction { Id = id, Name = name, Group = group, Defaults = new[] { first, second } };
            All.Add(a);
            ById[id] = a;
        }

        static void LoadOne(KeyAction a)
        {
            // A value is stored as the two slots' Save strings joined by "|". The null default
            // tells a never-saved action, which gets its defaults, apart from a saved one.
            string s = PlayerPrefs.GetString(PrefPrefix + a.Id, null);
            if (s == null) { a.Keys[0] = a.Defaults[0]; a.Keys[1] = a.Defaults[1]; return; }
            string[] parts = s.Split('|');
            // A saved value with no "|" leaves slot 1 loaded from an empty string.
            a.Keys[0] = KeyBind.Load(parts.Length > 0 ? parts[0] : "");
            a.Keys[1] = KeyBind.Load(parts.Length > 1 ? parts[1] : "");
        }

        static void SaveOne(KeyAction a)
        {
            // Writes the value without calling PlayerPrefs.Save, so only ResetAll flushes
            // explicitly.
            PlayerPrefs.SetString(PrefPrefix + a.Id, a.Keys[0].Save() + "|" + a.Keys[1].Save());
        }

        public static KeyAction Get(string id)
        {
            KeyAction a;
            // An unknown id gives null, and Down and Held then report false instead of throwing.
            return ById.TryGetValue(id, out a) ? a : null;
        }

        public static bool Down(string id)
        {
            KeyAction a = Get(id);
            return a != null && (a.Keys[0].Down() || a.Keys[1].Down());
        }

        public static bool Held(string id)
        {
            KeyAction a = Get(id);
            return a != null && (a.Keys[0].Held() || a.Keys[1].Held());
        }

        // Binding is exclusive: taking a press that another action used takes it
        // away, and that action is unbound. One key, one job.
        public static string Bind(KeyAction action, int slot, KeyBind bind)
        {
            // Holds the Name of the last action that lost a key, or null. When several actions
            // lose it, only the last one is reported.
            string taken = null;
            // Clearing a slot takes nothing from anyone.
            if (!bind.IsNone)
                foreach (KeyAction a in All)
                    for (int s = 0; s < 2; s++)
                        if (a != action || s != slot)
                            if (a.Keys[s].Equals(bind)) { a.Keys[s] = KeyBind.None; SaveOne(a); taken = a.Name; }
            // Assigned after the scan, so the target slot is never cleared by matching itself.
            // Because only the exact action-and-slot pair is skipped, the action's other slot also
            // loses a duplicate key.
            action.Keys[slot] = bind;
            SaveOne(action);
            return taken;
        }

        public static void ResetAll()
        {
            foreach (KeyAction a in All)
            {
                // Deleting the key rather than writing the defaults makes LoadOne fall back to the
                // defaults on later runs too.
                PlayerPrefs.DeleteKey(PrefPrefix + a.Id);
                a.Keys[0] = a.Defaults[0];
                a.Keys[1] = a.Defaults[1];
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A static field initializer, so it is built before the static constructor body runs.
        /// </summary>
        static readonly KeyCode[] Capturable = BuildCapturable();

        static KeyCode[] BuildCapturable()
        {
            var list = new List<KeyCode>();
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                // Excludes the left and right mouse buttons and every joystick button (330 and up). The
                // modifier keys below are also skipped, so a binding is never captured from a
                // click or a bare modifier.
                if (k == KeyCode.None || k == KeyCode.Mouse0 || k == KeyCode.Mouse1 || k >= KeyCode.JoystickButton0) continue;
                if (k == KeyCode.LeftShift || k == KeyCode.RightShift
                 || k == KeyCode.LeftControl || k == KeyCode.RightControl
                 || k == KeyCode.LeftAlt || k == KeyCode.RightAlt
                 || k == KeyCode.LeftCommand || k == KeyCode.RightCommand
                 || k == KeyCode.LeftWindows || k == KeyCode.RightWindows
                 || k == KeyCode.LeftApple || k == KeyCode.RightApple
                 || k == KeyCode.AltGr) continue;
                // Guards against the same value appearing twice in the enumeration.
                if (!list.Contains(k)) list.Add(k);
            }
            return list.ToArray();
        }

        public static KeyCode? PressedThisFrame()
        {
            // Returns early when nothing was pressed, skipping the per-key scan.
            if (!Input.anyKeyDown) return null;
            // Returns the first match in Capturable order. If two keys go down in the same frame,
            // the one earlier in the list wins.
            foreach (KeyCode k in Capturable)
                if (Input.GetKeyDown(k)) return k;
            return null;
        }
    }
}
