/*
 * Takes one text command per call, splits it on whitespace and dispatches it to a handler that
 * acts as the player would. Handlers press buttons through their pointer handlers, set dropdowns,
 * toggles and carousel positions, hold joysticks, simulate mouse taps and drags, and print the
 * object tree or the save. Objects are located with Find, which matches names or slash paths among
 * Engine.LiveObjects and can pick the Nth of several copies. After an action a handler calls
 * Engine.Step so the game reacts before the next command. Joystick touches persist between
 * commands in s_touches until released with stick NAME off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using dorveno;
using Utils.Joystick;

namespace Play
{
    /// <summary>
    /// The typed commands that stand for the player. A bad command is said and skipped.
    /// </summary>
    public static class Commands
    {
        const string Help =
@"commands:
  press NAME                 click the named button
  wait SECONDS               let game time pass
  show NAME                  what the named object and its children show
  save                       print the save
  choose tank|dungeon ID     the choice the tank and dungeon screens make (not part of these files)
  scroll NAME X              scroll a carousel's content to x
  pick NAME INDEX            pick a dropdown entry
  toggle NAME on|off         set a toggle
  stick NAME X Y | off       hold a joystick at a deflection (-1..1) or let it go
  tap POINT                  press and release on the screen
  drag POINT POINT           press, move and release
  where NAME                 the screen point of a named object
  scene                      the loaded scene
POINT is X Y (screen pixels), world X Z (a ground point), or NAME.
NAME#N picks the Nth of several objects sharing a name (cards copied from one template).";

        /// <summary>
        /// Touches currently held, keyed by joystick name; the whole set is passed to
        /// Engine.SetTouches after every change, so several sticks can be held at once.
        /// </summary>
        static readonly Dictionary<string, Touch> s_touches = new Dictionary<string, Touch>();

        public static void Execute(string line)
        {
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // runs of spaces or tabs count as one gap.
            string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped silently, so a script of commands
            // can carry comments.
            if (a.Length == 0 || a[0].StartsWith("#"))
                return;
            Console.WriteLine("> " + line.Trim());
            try
            {
                // Run returns false for unknown commands and wrong argument shapes; handlers that
                // cannot find their target print their own message and return true, so that case
                // is reported once.
                if (!Run(a))
                    Console.WriteLine("bad command: " + line.Trim() + " (type help)");
            }
            catch (FormatException)
            {
                // A malformed number anywhere in a command ends that command here instead of
                // stopping the input loop, e.g. wait abc.
                Console.WriteLine("bad number in: " + line.Trim());
            }
        }

        static bool Run(string[] a)
        {
            switch (a[0])
            {
                case "help":
                    Console.WriteLine(Help);
                    return true;
                case "wait":
                    if (a.Length != 2) return false;
                    // Advances game time by the given seconds, e.g. wait 2.5.
                    Engine.Run(Num(a[1]));
                    return true;
                case "scene":
                    Console.WriteLine(SceneManager.GetActiveScene().name);
                    return true;
                case "save":
                    PrintSave();
                    return true;
                case "press":
                    return a.Length == 2 && Press(a[1]);
                case "show":
                    if (a.Length != 2) return false;
                    GameObject shown = Find(a[1], false);
                    // Missing prints and returns true, so an absent object is reported once rather
                    // than also as a bad command.
                    if (shown == null) return Missing(a[1]);
                    Show(shown.transform, 0);
                    return true;
                case "choose":
                    // The id is parsed as a float and cast, which truncates: choose tank 44.9
                    // selects 44.
                    return a.Length == 3 && Choose(a[1], (int)Num(a[2]));
                case "scroll":
                    // Only x changes; y and z are kept, so the named content moves sideways.
                    return a.Length == 3 && Set<RectTransform>(a[1], r => r.localPosition = new Vector3(Num(a[2]), r.localPosition.y, r.localPosition.z));
                case "pick":
                    return a.Length == 3 && Set<Dropdown>(a[1], d => Pick(d, (int)Num(a[2])));
                case "toggle":
                    // Anything other than the exact word on, including off or a typo, turns the
                    // toggle off.
                    return a.Length == 3 && Set<Toggle>(a[1], t => t.isOn = a[2] == "on");
                case "stick":
                    return Stick(a);
                case "where":
                    if (a.Length != 2) return false;
                    GameObject w = Find(a[1], true);
                    if (w == null) return Missing(a[1]);
                    // World objects are converted through the main camera; UI objects already give
                    // screen pixels.
                    Vector3 p = ScreenOf(w.transform);
                    Console.WriteLine(w.name + " at " + p.x.ToString("F0") + " " + p.y.ToString("F0"));
                    return true;
                case "tap":
                case "drag":
                    return Pointer(a);
            }
            return false;
        }

        static float Num(string s)
        {
            // Invariant culture, so a dot is the decimal separator whatever the machine's locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static bool Missing(string name)
        {
            Console.WriteLine("no object named " + name);
            return true;
        }

        /// <summary>
        /// The first object with that name (or path a/b), an active one if there is one; NAME#N is the
        /// Nth of the objects sharing a name, as copies from one template do.
        /// </summary>
        public static GameObject Find(string name, bool activeOnly)
        {
            // A # at the first character stays part of the name, and text after # that is not an
            // integer leaves the name untouched; button#2 becomes the name button with nth 2.
            int nth = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
                name = name.Substring(0, hash);
            GameObject hidden = null;
            // Only active matches count nth down, so with two active copies #2 returns the second;
            // the first inactive match is kept as a fallback when activeOnly is false.
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!Matches(go.transform, name.Split('/')))
                    continue;
                if (go.activeInHierarchy && --nth == 0)
                    return go;
                if (!activeOnly && hidden == null)
                    hidden = go;
            }
            return hidden;
        }

        static bool Matches(Transform t, string[] path)
        {
            // Compares the path from its last segment upward through the parents, so a/b matches
            // any b whose parent is named a, at any depth; the first segment need not be a root.
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i])
                    return false;
            return true;
        }

        static bool Set<T>(string name, Action<T> set) where T : Component
        {
            GameObject go = Find(name, true);
            // Also covers an object found without the requested component, e.g. pick aimed at a
            // button.
            T c = go == null ? null : go.GetComponent<T>();
            if (c == null)
            {
                Console.WriteLine("no active " + typeof(T).Name + " named " + name);
                return true;
            }
            set(c);
            // One engine step after the change lets the game's update code see it before the next
            // command.
            Engine.Step();
            return true;
        }

        static bool Press(string name)
        {
            GameObject go = Find(name, true);
            Button b = go == null ? null : go.GetComponent<Button>();
            if (b == null)
            {
                Console.WriteLine("no active button named " + name);
                return true;
            }
            // The events are still sent; Unity's Button ignores the click itself when it is not
            // interactable, so this message explains why nothing happens.
            if (!b.IsInteractable())
                Console.WriteLine(name + " is not interactable");
            // On the overlay canvas the button's transform position is its screen point; pointerId
            // -1 is the left mouse button in Unity's pointer events.
            PointerEventData ev = new PointerEventData(EventSystem.current) { position = b.transform.position, pointerId = -1 };
            Deselect();
            // Down then click, as a real press gives them; no pointer-up is sent.
            b.OnPointerDown(ev);
            b.OnPointerClick(ev);
            Engine.Step();
            return true;
        }

        static void Pick(Dropdown d, int index)
        {
            // An out-of-range index leaves the value unchanged and reports the count, e.g. index 3
            // on a three-entry dropdown prints that it has 3.
            if (index < 0 || index >= d.options.Count)
                Console.WriteLine(d.name + " has no entry " + index + " (it has " + d.options.Count + ")");
            else
                d.value = index;
        }

        /// <summary>What Unity's input module does first on a press: the selected UI object is let go.</summary>
        static void Deselect()
        {
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(null);
        }

        static void Show(Transform t, int depth)
        {
            GameObject go = t.gameObject;
            // Two spaces of indent per depth level show the nesting.
            string line = new string(' ', depth * 2) + go.name;
            if (!go.activeSelf)
                line += " [hidden]";
            Text text = go.GetComponent<Text>();
            if (text != null)
                line += " \"" + text.text + "\"";
            Selectable sel = go.GetComponent<Selectable>();
            if (sel != null && !sel.interactable)
                line += " [not interactable]";
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                line += toggle.isOn ? " [on]" : " [off]";
            Dropdown drop = go.GetComponent<Dropdown>();
            if (drop != null)
                line += " [" + drop.value + "]";
            Image img = go.GetComponent<Image>();
            // Only partial fills are printed, e.g. a bar at a quarter reads [fill 0.25]; a full
            // image adds nothing.
            if (img != null && img.fillAmount < 1f)
                line += " [fill " + img.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + "]";
            Console.WriteLine(line);
            // Children of an object hidden by its own flag are not listed; children of a visible
            // object are walked even when they are hidden themselves, and are marked so.
            if (go.activeSelf)
                foreach (Transform child in t)
                    Show(child, depth + 1);
        }

        static void PrintSave()
        {
            wboglobal.GameData data = wboglobal.GData;
            // Every public instance field of the save is printed by reflection, so fields added to
            // GameData appear without changes here.
            foreach (FieldInfo f in typeof(wboglobal.GameData).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object v = f.GetValue(data);
                System.Collections.IEnumerable list = v as System.Collections.IEnumerable;
                // Strings are IEnumerable too, so they are excluded to print as text rather than
                // as a list of characters.
                if (list != null && !(v is string))
                    v = "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]";
                Console.WriteLine(f.Name + " = " + v);
            }
        }

        static string Describe(object o)
        {
            wboglobal.WaveProgress p = o as wboglobal.WaveProgress;
            if (p != null)
                return p.dbid + ": waves " + p.wavesended + ", wins " + p.wins;
            wboglobal.TankUpgrade u = o as wboglobal.TankUpgrade;
            // Wave progress and tank upgrades get a readable line; any other element falls back to
            // Convert.ToString.
            return u != null ? u.dbid + ": level " + u.upgradelevel : Convert.ToString(o);
        }

        /// <summary>Stands in for the tank and dungeon screens, which are not part of these files.</summary>
        static bool Choose(string what, int id)
        {
            wboglobal.GameData data = wboglobal.GData;
            if (what == "tank")
            {
                // Only a tank the save owns can be selected; otherwise nothing changes and nothing
                // is saved.
                if (!data.IsPlayerHaveTank(id))
                {
                    Console.WriteLine("the save holds no tank " + id);
                    return true;
                }
                data.selectedDBID = id;
            }
            else if (what == "dungeon")
            {
                if (!StaticDb.Instance.dungeon.ContainsKey(id))
                {
                    Console.WriteLine("there is no dungeon " + id);
                    return true;
                }
                data.selectedDungeonDBID = id;
                // The season follows from the dungeon's row, so the two ids in the save stay
                // consistent.
                data.selectedSeasonDBID = StaticDb.Instance.dungeon[id].season_id.Value;
            }
            else
                return false;
            // The save is written at once, so a scene loaded afterwards reads the new choice.
            data.Save();
            return true;
        }

        static Vector3 ScreenOf(Transform t)
        {
            // RectTransforms on the overlay canvas, and anything in a scene without a main camera,
            // return the position unchanged.
            if (t is RectTransform || Camera.main == null)
                return t.position;
            return Camera.main.WorldToScreenPoint(t.position);
        }

        static bool Point(string[] a, ref int i, out Vector2 p)
        {
            p = Vector2.zero;
            if (i >= a.Length)
                return false;
            float x;
            // world X Z maps the ground point at height 0 through the main camera; without a
            // camera the word world falls through to the other forms.
            if (a[i] == "world" && i + 2 < a.Length && Camera.main != null)
            {
                p = Camera.main.WorldToScreenPoint(new Vector3(Num(a[i + 1]), 0, Num(a[i + 2])));
                i += 3;
                return true;
            }
            // A number followed by another token is X Y pixels; a lone number is tried as an
            // object name instead.
            if (float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && i + 1 < a.Length)
            {
                p = new Vector2(x, Num(a[i + 1]));
                i += 2;
                return true;
            }
            GameObject go = Find(a[i], true);
            if (go == null)
            {
                Console.WriteLine("no object named " + a[i]);
                return false;
            }
            p = ScreenOf(go.transform);
            i += 1;
            return true;
        }

        static bool Pointer(string[] a)
        {
            int i = 1;
            Vector2 from, to;
            if (!Point(a, ref i, out from))
                return false;
            to = from;
            if (a[0] == "drag" && !Point(a, ref i, out to))
                return false;
            // Leftover tokens after the points reject the whole command, e.g. tap 10 20 30.
            if (i != a.Length)
                return false;
            Deselect();
            Engine.MouseDown(from);
            Engine.Step();
            // A drag moves in ten equal steps with a frame each: from 0 0 to 100 0 it passes x 10,
            // 20, up to 100 before release. A tap skips the loop and presses and releases at one
            // point.
            for (int s = 1; s <= 10 && a[0] == "drag"; s++)
            {
                Engine.MouseMove(from + (to - from) * (s / 10f));
                Engine.Step();
            }
            Engine.MouseUp(to);
            Engine.Step();
            return true;
        }

        /// <summary>Holds a finger on the joystick at a deflection of its radius, as a touch screen would.</summary>
        static bool Stick(string[] a)
        {
            if (a.Length != 3 && a.Length != 4)
                return false;
            // Matches the joystick's m_name field, not the GameObject name, and only among active
            // and enabled joysticks.
            Joystick js = Engine.FindAll<Joystick>().FirstOrDefault(j => j.m_name == a[1] && j.isActiveAndEnabled);
            if (js == null)
            {
                Console.WriteLine("no active joystick named " + a[1]);
                return true;
            }
            // The finger id is the joystick's index in the list of all joysticks, so different
            // sticks get different ids.
            int finger = Engine.FindAll<Joystick>().ToList().IndexOf(js);
            PointerEventData ev = new PointerEventData(EventSystem.current) { pointerId = finger };
            if (a.Length == 3)
            {
                // With three tokens the only valid form is stick NAME off.
                if (a[2] != "off")
                    return false;
                // The touch is dropped and the remaining held touches are resent before the up
                // event reaches the joystick.
                s_touches.Remove(a[1]);
                Engine.SetTouches(s_touches.Values.ToArray());
                js.OnPointerUp(ev);
            }
            else
            {
                RectTransform rt = (RectTransform)js.transform;
                RectTransform stick = (RectTransform)js.m_stick.transform;
                // Reach is half the base's diagonal less a quarter of the knob's: a 200 by 200
                // base and 80 by 80 knob give about 141.4 - 28.3 = 113 pixels, so stick NAME 1 0
                // holds the finger 113 pixels right of centre.
                float size = rt.sizeDelta.magnitude * 0.5f - stick.sizeDelta.magnitude * 0.25f;
                ev.position = js.transform.position + new Vector3(Num(a[2]), Num(a[3]), 0) * size;
                // Assigning by name replaces an earlier touch, so moving a held stick keeps one
                // touch per joystick.
                s_touches[a[1]] = new Touch { fingerId = finger, position = ev.position };
                Engine.SetTouches(s_touches.Values.ToArray());
                Deselect();
                js.OnPointerDown(ev);
            }
            Engine.Step();
            return true;
        }
    }
}
