// Host (stands in for Unity's player): the player's commands from standard input, and the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TORVEVIK.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The player's side: one command a line, played on the game as a touch, a press or typing,
    /// frames run between them so the UI reacts, and the screen read back as text.
    /// </summary>
    public static class HostCommands
    {
        /// <summary>
        /// Returned after an unknown command; NAME#N picks the Nth shown match, counting from one.
        /// </summary>
        public const string Help = "commands: tap X Y | press NAME[#N] | toggle NAME[#N] | type NAME TEXT | wait SECONDS | screen | pause | resume | quit";

        /// <summary>Frames run after each command, so the game and its UI react.</summary>
        public static int SettleFrames = 30;

        /// <summary>
        /// Set only by the quit command; Program's input loop stops reading once it is true.
        /// </summary>
        public static bool QuitSent { get; private set; }

        /// <summary>
        /// Compared by reference, so each new SdkManager instance gets the start calls once, and
        /// the same instance never gets them twice.
        /// </summary>
        static SdkManager shellSentTo;

        /// <summary>Runs frames; once the game's SdkManager is up, sends it what the Android shell sends at start.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineHost.RunFrame();
                // Checked after every frame, so the calls go in during the frame the manager first
                // appears.
                var sdk = SdkManager.Instance;
                if (sdk != null && !ReferenceEquals(sdk, shellSentTo))
                {
                    shellSentTo = sdk;
                    sdk.InitUM("5f2a9c1e0b3d@googleplay");
                    sdk.InitAD("com.game.ballthrow.AdBridge");
                }
            }
        }

        public static string Run(string line)
        {
            // Trimming first keeps leading spaces from making the command empty; "press  Play#2"
            // gives cmd "press" and arg "Play#2".
            line = line.Trim();
            var cmd = line.Split(' ')[0];
            var arg = line.Substring(cmd.Length).Trim();
            switch (cmd)
            {
                // Blank lines and a lone "#" word return nothing, so Program prints nothing;
                // "#note" without a space falls to the unknown case.
                case "":
                case "#":
                    return "";
                case "tap":
                    var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    // Invariant culture, so "1.5" parses the same whatever the machine's locale.
                    if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    {
                        return "usage: tap X Y";
                    }
                    var p = new Vector2(x, y);
                    // Down, one frame so the press is seen, then up, then the settle frames: a
                    // full tap at one point.
                    Input.SetMouse(p, true);
                    Frames(1);
                    Input.SetMouse(p, false);
                    Frames(SettleFrames);
                    return "tapped " + x + "," + y;
                case "press":
                    // Clicks the control directly rather than through a position, with an event
                    // built on the current EventSystem.
                    return Use<Button>(arg, b => b.OnPointerClick(new PointerEventData(EventSystem.current)), "pressed");
                case "toggle":
                    return Use<Toggle>(arg, t => t.OnPointerClick(new PointerEventData(EventSystem.current)), "toggled");
                case "type":
                    // The first space splits field name from text: "type Name hello world" gives
                    // name "Name", text "hello world"; with no space the text is empty, so a field
                    // name cannot contain a space.
                    int space = arg.IndexOf(' ');
                    var text = space < 0 ? "" : arg.Substring(space + 1);
                    return Use<InputField>(space < 0 ? arg : arg.Substring(0, space), f =>
                    {
                        // The text is set, then onEndEdit fires with it, so listeners run as if
                        // editing had finished.
                        f.text = text;
                        f.onEndEdit.Invoke(text);
                    }, "typed in");
                case "wait":
                    // Negative and unparsable values are refused.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0)
                    {
                        return "usage: wait SECONDS";
                    }
                    // Sixty frames a second, rounded: "wait 0.5" runs 30 frames.
                    Frames((int)Math.Round(s * 60));
                    return "";
                case "screen":
                    return ScreenText();
                case "pause":
                case "resume":
                    EngineHost.SendApplicationPause(cmd == "pause");
                    Frames(SettleFrames);
                    return cmd == "pause" ? "paused" : "resumed";
                case "quit":
                    // No frames run after quit; the loop in Program ends on QuitSent.
                    EngineHost.SendApplicationQuit();
                    QuitSent = true;
                    return "quit";
                default:
                    return "unknown command '" + cmd + "'; " + Help;
            }
        }

        /// <summary>Every object under t and t itself, active or not, depth first.</summary>
        static IEnumerable<Transform> All(Transform t)
        {
            // Pre-order: the object before its children, each child's subtree in full before the
            // next child.
            yield return t;
            foreach (Transform c in t)
            {
                foreach (var d in All(c))
                {
                    yield return d;
                }
            }
        }

        static IEnumerable<Transform> Roots() => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

        /// <summary>Acts on the visible control named NAME (its object's name or its label), the Nth one with "#N".</summary>
        static string Use<T>(string name, Action<T> act, string done) where T : Selectable
        {
            // Without #N, the last one shown: the one drawn on top.
            int n = 0;
            // hash > 0 keeps a leading '#' in the name; if the text after '#' is not a number,
            // TryParse leaves n at 0 and the whole name stays, so "C#" looks for "C#".
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
            {
                name = name.Substring(0, hash);
            }
            var kind = typeof(T).Name.ToLowerInvariant();
            // A control matches by its object's name or by the text of the first Text found under
            // it.
            var named = Roots().SelectMany(All).Select(t => t.GetComponent<T>())
                .Where(c => c != null && (c.name == name || c.GetComponentInChildren<Text>()?.text == name)).ToList();
            var shown = named.Where(c => c.isActiveAndEnabled).ToList();
            // An N past the shown count also reports "not visible" when some match exists: with
            // two shown, "Play#3" fails.
            if (shown.Count == 0 || shown.Count < n || n < 0)
            {
                return named.Count > 0 ? kind + " '" + name + "' is not visible" : "no " + kind + " '" + name + "'";
            }
            // n = 0 takes the last shown, n = 2 takes index 1.
            var target = shown[n > 0 ? n - 1 : shown.Count - 1];
            // Controls that exist but cannot be used are reported, not acted on.
            if (!target.IsInteractable())
            {
                return kind + " '" + name + "' is not interactable";
            }
            act(target);
            Frames(SettleFrames);
            return done + " " + name;
        }

        static string ScreenText()
        {
            var sb = new StringBuilder("== screen ==\n");
            // Only trees whose root is a RectTransform are printed as UI.
            foreach (var r in Roots().Where(r => r is RectTransform))
            {
                PrintUi(r, 0, sb);
            }
            var cam = Camera.main;
            var amb = Object.FindObjectOfType<AmbianceController>();
            var app = Object.FindObjectOfType<AppController>();
            // Without a main camera or an AppController only the UI part is returned.
            if (cam == null || app == null)
            {
                return sb.ToString().TrimEnd();
            }
            sb.Append("== world == ambiance ").Append(amb != null && amb.LastAmbiance != null ? amb.LastAmbiance.name : "-")
                .Append(", cannon ").Append(app.CurrentCanonSkin != null ? app.CurrentCanonSkin.name : "-").Append('\n');
            void Seen(string kind, Component c, string extra)
            {
                var p = cam.WorldToScreenPoint(c.transform.position);
                // Kept only when in front of the camera (z > 0) and inside the screen rectangle;
                // anything behind or off-screen is left out.
                if (p.z > 0 && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height)
                {
                    sb.Append("  ").Append(kind).Append(' ').Append(c.name).Append(" at ").Append(Mathf.RoundToInt(p.x)).Append(' ')
                        .Append(Mathf.RoundToInt(p.y)).Append(extra).Append('\n');
                }
            }
            // Dead targets are skipped; the kind is tested in order pickup, bomb, then boss when a
            // Boss sits above it, else target, and pickups print no hit count.
            foreach (var t in Object.FindObjectsOfType<HitTarget>().Where(t => !t.Dead))
            {
                bool pickup = t is BombBallPickup;
                Seen(pickup ? "pickup" : t is Bomb ? "bomb" : t.GetComponentInParent<Boss>() != null ? "boss" : "target", t,
                    pickup ? "" : " hits " + t.RemainingHitCount);
            }
            foreach (var b in Object.FindObjectsOfType<ThrowedObject>())
            {
                Seen("ball", b, "");
            }
            foreach (var c in Object.FindObjectsOfType<Currency>())
            {
                Seen("coin", c, "");
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>Active UI: objects that show something, indented under the shown parent; three or
        /// more siblings of one name on one line.</summary>
        static void PrintUi(Transform t, int depth, StringBuilder sb)
        {
            // An object with nothing to describe is not printed and adds no indent, so its
            // children appear at its own depth.
            var desc = Describe(t.gameObject);
            if (desc != null)
            {
                sb.Append(' ', depth * 2).Append(t.name).Append(desc).Append('\n');
                depth++;
            }
            // Siblings inactive in themselves are dropped with their whole subtree.
            var kids = t.Cast<Transform>().Where(k => k.gameObject.activeSelf).ToList();
            // Runs of adjacent same-named siblings are grouped: five "Star" then "Label" prints
            // one "Star x5:" line, then Label in full; a run of two prints each one normally, and
            // same-named siblings apart from each other form separate runs.
            for (int i = 0; i < kids.Count;)
            {
                int j = i;
                while (j < kids.Count && kids[j].name == kids[i].name)
                {
                    j++;
                }
                if (j - i >= 3)
                {
                    // Each sibling in the run becomes the concatenated descriptions of its active
                    // objects; Distinct then folds identical siblings, so five identical stars
                    // give one entry.
                    sb.Append(' ', depth * 2).Append(kids[i].name).Append(" x").Append(j - i).Append(':')
                        .Append(string.Join(" |", kids.Skip(i).Take(j - i).Select(k => string.Concat(All(k)
                            .Where(a => a.gameObject.activeInHierarchy).Select(a => Describe(a.gameObject)))).Distinct())).Append('\n');
                }
                else
                {
                    for (int k = i; k < j; k++)
                    {
                        PrintUi(kids[k], depth, sb);
                    }
                }
                i = j;
            }
        }

        /// <summary>
        /// Each component matches at most one case; disabled behaviours are skipped, and components
        /// outside the cases add nothing.
        /// </summary>
        static string Describe(GameObject g)
        {
            var parts = new List<string>();
            foreach (var c in g.GetComponents<Component>())
            {
                if (c is Behaviour be && !be.enabled)
                {
                    continue;
                }
                switch (c)
                {
                    // Menus and the debug panel show only as "(menu)".
                    case UIMenuBase _:
                    case UIDebug _:
                        parts.Add("(menu)");
                        break;
                    case Button b:
                        parts.Add(b.IsInteractable() ? "[button]" : "[button, not interactable]");
                        break;
                    case Toggle tg:
                        parts.Add(tg.isOn ? "[toggle on]" : "[toggle off]");
                        break;
                    case InputField f:
                        parts.Add("[field \"" + f.text + "\"]");
                        break;
                    case Text tx:
                        parts.Add("\"" + tx.text + "\"");
                        break;
                    case Image im:
                        if (im.sprite != null)
                        {
                            parts.Add("sprite=" + im.sprite.name);
                        }
                        // Fill is shown only when below full, as in "fill=0.25".
                        if (im.fillAmount < 1)
                        {
                            parts.Add("fill=" + im.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                        }
                        // White, the plain tint, is left out.
                        if (im.color != Color.white)
                        {
                            parts.Add("color=#" + ColorUtility.ToHtmlStringRGB(im.color));
                        }
                        break;
                    case Animator an:
                        // Bool parameters show as the name when true and "!name" when false,
                        // others as name=value: "{Open !Locked Speed=2}".
                        var ps = an.Parameters.Select(kv => kv.Value is bool on ? (on ? kv.Key : "!" + kv.Key) : kv.Key + "=" + kv.Value).ToList();
                        if (ps.Count > 0)
                        {
                            parts.Add("{" + string.Join(" ", ps) + "}");
                        }
                        break;
                }
            }
            // Null when nothing is described; otherwise a leading space so it can follow the
            // object's name.
            return parts.Count == 0 ? null : " " + string.Join(" ", parts);
        }
    }
}
