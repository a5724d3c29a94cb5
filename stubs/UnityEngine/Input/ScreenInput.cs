// Stand-in for the screen, mouse and keyboard: runs one command line against the UI, raising events as Unity's input module does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ScreenInput
    {
        internal static GameObject s_Hover;
        static readonly List<GameObject> s_Hovered = new List<GameObject>();
        static readonly PointerEventData s_Pointer = new PointerEventData(null);
        static GameObject s_LastPress;
        static float s_ClickTime = -1;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static bool Execute(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (cmd)
                {
                    case "quit": return false;
                    case "wait": int n = rest.Length == 0 ? 1 : int.Parse(rest, Inv); for (int i = 0; i < n; i++) { EngineLoop.Step(); System.Threading.Thread.Sleep(16); } break;
                    case "dump": Dump(Console.Out, rest.Length == 0 ? null : Unquote(rest)); break;
                    case "click": { var go = Target(cmd, Unquote(rest)); if (go != null) Click(go); break; }
                    case "hover": { var go = Target(cmd, Unquote(rest)); if (go != null) { Point(go); Hover(go); } break; }
                    case "type": Type(rest); break;
                    case "key": Key(rest); break;
                    case "select": { var a = Split(rest, 1); var go = Target(cmd, a[0]); if (go != null) Select(go, a[1]); break; }
                    case "drag": { var a = Split(rest, 2); var go = Target(cmd, a[0]); if (go != null) Drag(go, new Vector2(F(a[1]), F(a[2]))); break; }
                    case "scroll": { var a = Split(rest, 1); var go = Target(cmd, a[0]); if (go != null) { Point(go); Hover(go); Input.Scroll(new Vector2(0, F(a[1]))); } break; }
                    default: Console.Out.WriteLine("error: unknown command '" + cmd + "'"); break;
                }
            }
            catch (FormatException) { Console.Out.WriteLine("error: bad arguments: " + line); }
            catch (IndexOutOfRangeException) { Console.Out.WriteLine("error: missing arguments: " + line); }
            return true;
        }

        static float F(string s) => float.Parse(s, Inv);
        static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        // PATH followed by `count` trailing arguments; the path may contain spaces.
        static string[] Split(string rest, int count)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= count) throw new IndexOutOfRangeException();
            var r = new string[count + 1];
            for (int i = 0; i < count; i++) r[count - i] = parts[parts.Length - 1 - i];
            r[0] = Unquote(string.Join(" ", parts.Take(parts.Length - count)));
            return r;
        }

        // Resolves "Root/Child/Grand" from the scene roots (a segment "Name[2]" picks the third child so named),
        // falling back to GameObject.Find; reports missing or inactive objects.
        static GameObject Target(string cmd, string path)
        {
            var go = Resolve(path, false) ?? GameObject.Find(path);
            if (go != null) return go;
            Console.Out.WriteLine(Resolve(path, true) != null ? $"error: {cmd}: '{path}' is inactive" : $"error: {cmd}: no object at '{path}'");
            return null;
        }

        static GameObject Resolve(string path, bool inactive)
        {
            var parts = path.Trim('/').Split('/');
            return Match(EngineLoop.RootObjects.Select(g => g.transform).ToList(), parts, 0, inactive)?.gameObject;
        }

        static Transform Match(List<Transform> level, string[] parts, int i, bool inactive)
        {
            string name = parts[i];
            var live = level.Where(t => t != null && (inactive || t.gameObject.activeSelf)).ToList();
            var hits = live.Where(t => t.name == name).ToList();
            int b = name.LastIndexOf('[');
            if (hits.Count == 0 && b > 0 && name.EndsWith("]") && int.TryParse(name.Substring(b + 1, name.Length - b - 2), out int k))
            {
                var same = live.Where(t => t.name == name.Substring(0, b)).ToList();
                if (k >= 0 && k < same.Count) hits.Add(same[k]);
            }
            foreach (var t in hits)
            {
                if (i == parts.Length - 1) return t;
                var kids = new List<Transform>();
                for (int c = 0; c < t.childCount; c++) kids.Add(t.GetChild(c));
                var r = Match(kids, parts, i + 1, inactive);
                if (r != null) return r;
            }
            return null;
        }

        static Vector2 Center(GameObject go)
        {
            // The world corners are taken as the screen position, which in Unity holds for a
            // Screen Space Overlay canvas but not for a canvas drawn by a camera or placed in
            // world space.
            if (go.transform is RectTransform rt) { var c = new Vector3[4]; rt.GetWorldCorners(c); return (c[0] + c[2]) * 0.5f; }
            return go.transform.position;
        }

        static PointerEventData Point(GameObject go)
        {
            var p = s_Pointer;
            p.Reset();
            var pos = Center(go);
            p.delta = Vector2.zero;
            p.position = pos;
            p.button = PointerEventData.InputButton.Left;
            // The target is given, not found by raycast, so an object covered by another, or with
            // raycasting off, still gets the events, unlike Unity's input module, which sends them
            // only to the topmost raycast hit.
            p.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = pos };
            Input.mousePosition = pos;
            return p;
        }

        // Exit for objects the pointer leaves, enter for the ones it comes into (each object of the chain, as Unity).
        static void Hover(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (var old in s_Hovered.ToList())
                if (!chain.Contains(old)) { s_Hovered.Remove(old); ExecuteEvents.Execute(old, s_Pointer, ExecuteEvents.pointerExitHandler); }
            s_Hover = go;
            s_Pointer.pointerEnter = go;
            foreach (var g in chain)
                if (!s_Hovered.Contains(g)) { s_Hovered.Add(g); ExecuteEvents.Execute(g, s_Pointer, ExecuteEvents.pointerEnterHandler); }
        }

        static void Press(GameObject go)
        {
            var p = s_Pointer;
            p.eligibleForClick = true;
            p.pressPosition = p.position;
            p.pointerPressRaycast = p.pointerCurrentRaycast;
            // A press outside the selected object's select handler clears the selection (ends InputField editing).
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(go) != EventSystem.s_Selected) EventSystem.Select(null, p);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            float time = Time.unscaledTime;
            p.clickCount = pressed == s_LastPress && time - s_ClickTime < 0.3f ? p.clickCount + 1 : 1;
            s_ClickTime = time;
            s_LastPress = pressed;
            p.pointerPress = pressed;
            p.rawPointerPress = go;
            p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (p.pointerDrag != null) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
        }

        static void Release(GameObject go)
        {
            var p = s_Pointer;
            ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (p.pointerPress != null && p.pointerPress == clickHandler && p.eligibleForClick) ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
            else if (p.pointerDrag != null && p.dragging) ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.dropHandler);
            p.eligibleForClick = false;
            p.pointerPress = p.rawPointerPress = null;
            if (p.pointerDrag != null && p.dragging) ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
            p.dragging = false;
            p.pointerDrag = null;
            Input.Press(KeyCode.Mouse0);
        }

        static void Click(GameObject go)
        {
            Point(go);
            Hover(go);
            Press(go);
            Release(go);
        }

        static void Drag(GameObject go, Vector2 delta)
        {
            var p = Point(go);
            Hover(go);
            Press(go);
            if (p.pointerDrag != null)
            {
                // Dragging begins at once, even for a zero delta, whereas Unity's input module
                // starts a drag only after the pointer has moved past the event system's drag
                // threshold.
                ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.beginDragHandler);
                p.dragging = true;
                if (p.pointerPress != p.pointerDrag)
                {
                    ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
                    p.eligibleForClick = false;
                    p.pointerPress = p.rawPointerPress = null;
                }
                p.position += delta;
                p.delta = delta;
                ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
            }
            else p.position += delta;
            Input.mousePosition = p.position;
            // The drop and the click check go to the object where the drag began, not to whatever
            // lies under the pointer after the move, as they would in Unity.
            Release(go);
        }

        static InputField Focused => EventSystem.s_Selected != null ? EventSystem.s_Selected.GetComponent<InputField>() : null;

        static void Type(string rest)
        {
            string path, text;
            if (rest.StartsWith("\"")) { int q = rest.IndexOf('"', 1); if (q < 0) throw new IndexOutOfRangeException(); path = rest.Substring(1, q - 1); text = rest.Substring(q + 1); }
            else { int s = rest.IndexOf(' '); path = s < 0 ? rest : rest.Substring(0, s); text = s < 0 ? "" : rest.Substring(s + 1); }
            text = Unquote(text.StartsWith(" ") ? text.Substring(1) : text).Replace("\\n", "\n").Replace("\\t", "\t");
            var go = Target("type", path);
            if (go == null) return;
            var field = go.GetComponent<InputField>();
            if (field == null) { Console.Out.WriteLine($"error: type: no InputField at '{path}'"); return; }
            EventSystem.Select(go, s_Pointer);
            field.ActivateInputField();
            if (!field.isFocused) { Console.Out.WriteLine($"error: type: '{path}' cannot take input (disabled, not interactable or no textComponent)"); return; }
            if (text.Length == 0) field.TypeKey(KeyCode.Backspace);
            foreach (char c in text) { if (!field.isFocused) break; field.TypeChar(c); }
            if (EventSystem.s_Selected == go) EventSystem.Select(null, s_Pointer);
            field.DeactivateInputField();
        }

        static void Key(string rest)
        {
            var a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || !Enum.TryParse(a[0], true, out KeyCode key) || int.TryParse(a[0], out _)) { Console.Out.WriteLine("error: key: unknown key '" + rest + "'"); return; }
            string mode = a.Length > 1 ? a[1].ToLowerInvariant() : "";
            if (mode == "up") { Input.Release(key); return; }
            Input.Press(key, mode == "down");
            var field = Focused;
            if (field != null && field.isFocused) field.TypeKey(key);
            else if (key == KeyCode.Return || key == KeyCode.KeypadEnter) ExecuteEvents.Execute(EventSystem.s_Selected, new BaseEventData(null), ExecuteEvents.submitHandler);
            else if (key == KeyCode.Escape) ExecuteEvents.Execute(EventSystem.s_Selected, new BaseEventData(null), ExecuteEvents.cancelHandler);
        }

        static void Select(GameObject go, string value)
        {
            var sel = go.GetComponent<Selectable>();
            if (sel == null || !(sel is Dropdown || sel is Slider || sel is Scrollbar)) { Console.Out.WriteLine($"error: select: no Dropdown, Slider or Scrollbar on '{go.name}'"); return; }
            if (!sel.IsActive() || !sel.IsInteractable()) { Console.Out.WriteLine($"error: select: '{go.name}' is not interactable"); return; }
            if (sel is Dropdown d) d.value = int.Parse(value, Inv);
            else if (sel is Slider s) s.value = F(value);
            else ((Scrollbar)sel).value = F(value);
        }

        // The hierarchy, indented, with the state of the UI components on each object.
        public static void Dump(TextWriter w, string path = null)
        {
            if (path == null) { foreach (var r in EngineLoop.RootObjects) if (r.activeSelf) Dump(w, r.transform, 0, false); return; }
            var go = Resolve(path, false) ?? Resolve(path, true) ?? GameObject.Find(path);
            if (go == null) w.WriteLine($"error: dump: no object at '{path}'");
            else Dump(w, go.transform, 0, true);
        }

        static void Dump(TextWriter w, Transform t, int depth, bool all)
        {
            var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
            if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
            foreach (var c in t.GetComponents<Component>())
            {
                string s = Describe(c);
                if (s == null) continue;
                sb.Append(" [").Append(s);
                if (c is Behaviour b && !b.enabled) sb.Append(" off");
                if (c is Selectable sel && !sel.IsInteractable()) sb.Append(" disabled");
                sb.Append(']');
            }
            w.WriteLine(sb.ToString());
            for (int i = 0; i < t.childCount; i++)
            {
                var ch = t.GetChild(i);
                if (all || ch.gameObject.activeSelf) Dump(w, ch, depth + 1, all);
            }
        }

        static string Q(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        static string Hex(Color c) { Color32 k = c; return $"#{k.r:X2}{k.g:X2}{k.b:X2}{k.a:X2}"; }

        static string Describe(Component c)
        {
            switch (c)
            {
                case Text x: return "Text " + Q(x.text);
                case InputField x: return "InputField " + Q(x.shownText) + (x.isFocused ? " focused" : "");
                case Toggle x: return "Toggle " + (x.isOn ? "on" : "off");
                case Dropdown x: return $"Dropdown {x.value} " + Q(x.options.Count > x.value ? x.options[x.value].text : "");
                case Slider x: return "Slider " + x.value.ToString(Inv);
                case Scrollbar x: return "Scrollbar " + x.value.ToString(Inv);
                case Button _: return "Button";
                case Image x: return "Image " + Hex(x.color) + (x.sprite != null ? " " + x.sprite.name : "");
                case RawImage x: return "RawImage " + Hex(x.color) + (x.texture != null ? " " + x.texture.name : "");
            }
            return null;
        }
    }
}
