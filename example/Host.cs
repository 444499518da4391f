// The start: a console host doing Unity's part and no more. It makes the scene root and the GlobalTimer,
// enters GameingStatus, runs frames on simulated time and takes a player's input as commands.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Printed by Program at startup and appended to every unknown-command reply, so it should stay
    /// in step with the cases of the switch in Execute.
    /// </summary>
    public const string Commands = "press NAME | release NAME | click NAME [N] | type NAME TEXT | wait SECONDS | show | quit";

    /// <summary>
    /// Must run once before any Execute call: it makes the root object, the GlobalTimer object and
    /// then enters GameingStatus, whose frames only advance through Wait.
    /// </summary>
    public static void Start()
    {
        new GameObject("scene");
        new GameObject("GlobalTimer").AddComponent<GlobalTimer>();
        ApplicationStatusManager.EnterStatus<GameingStatus>();
    }

    /// <summary>
    /// Runs one command; returns what the screen shows for it (null for quit).
    /// </summary>
    public static string Execute(string line)
    {
        // A limit of three pieces keeps TEXT whole, so "type name hello world" gives "type",
        // "name" and "hello world".
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // A missing word becomes "", so a bare "press" looks for an element with an empty name and
        // gets the "nothing to touch" reply.
        string command = words.Length > 0 ? words[0] : "";
        string name = words.Length > 1 ? words[1] : "";
        switch (command)
        {
            case "":
                return "";
            // Null is the signal Program uses to leave its input loop.
            case "quit":
                return null;
            case "wait":
                float seconds;
                // The invariant culture makes "0.5" parse the same on every system locale; an
                // unparsable or missing number falls through to the unknown-command reply.
                if (!float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    goto default;
                }
                Wait(seconds);
                return "";
            case "show":
                return Show();
            case "press":
                // Touched turns the bool from UIManager.Touch into the reply: empty when something
                // was reached, a message otherwise.
                return Touched(UIManager.Touch(InputUIEventType.PressDown, name), name);
            case "release":
                return Touched(UIManager.Touch(InputUIEventType.PressUp, name), name);
            case "click":
                // Without a third word the index stays 1; "click btn 2" passes 2, and "click btn
                // x" falls through to the unknown-command reply.
                int index = 1;
                if (words.Length > 2 && !int.TryParse(words[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                {
                    goto default;
                }
                return Touched(UIManager.Touch(InputUIEventType.Click, name, index), name);
            case "type":
                GameObject field = UIManager.FindInput(name);
                // A missing element and an element without an InputField are both reported as
                // nothing to touch.
                if (field == null || field.GetComponent<InputField>() == null)
                {
                    return Touched(false, name);
                }
                // "type NAME" with no text sets the field to an empty string.
                field.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                return "";
            default:
                return "unknown command: " + line.Trim() + "\ncommands: " + Commands + "\n";
        }
    }

    /// <summary>
    /// Runs whole frames of 1/fps seconds, with fps taken from targetFrameRate or 30 when it is
    /// unset; 0.5 seconds at 30 fps rounds to 15 frames, while 0.01 seconds rounds to 0 and a
    /// negative value also runs none.
    /// </summary>
    public static void Wait(float seconds)
    {
        int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
        for (int i = (int)Math.Round(seconds * fps); i > 0; i--)
        {
            EngineLoop.Frame(1f / fps);
        }
    }

    /// <summary>
    /// Each open window with its active elements: texts, sprites, fills, values and buttons; then whether the
    /// island's shot line is clear or which obstacle blocks it.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (UIWindowBase window in UIManager.OpenWindows)
        {
            screen.Append("== ").Append(window.name).Append('\n');
            ShowElements(window.transform, screen);
        }
        GameObject from = GameObject.Find("OldIsland/line_from"), to = GameObject.Find("OldIsland/line_to");
        if (from != null && to != null)
        {
            RaycastHit hit;
            // No distance is given, so the ray is not cut off at line_to.
            bool blocked = Physics.Raycast(from.transform.position, to.transform.position - from.transform.position, out hit);
            // The reply names the parent of the hit collider's transform rather than the
            // collider's own object.
            screen.Append("== OldIsland\n  shot line: ").Append(blocked ? "blocked by " + hit.collider.transform.parent.name : "clear").Append('\n');
        }
        return screen.ToString();
    }

    private static void ShowElements(Transform element, StringBuilder screen)
    {
        // activeInHierarchy also skips an element whose parent is inactive, and returning here
        // leaves out the whole subtree.
        if (!element.gameObject.activeInHierarchy)
        {
            return;
        }
        Text text = element.GetComponent<Text>();
        Image image = element.GetComponent<Image>();
        Slider slider = element.GetComponent<Slider>();
        InputField input = element.GetComponent<InputField>();
        Graphic graphic = element.GetComponent<Graphic>();
        // The first component found wins, in the order Text, Image, Slider, InputField, Button,
        // other Graphic; an Image with fillAmount 0.5 shows as "image NAME fill 0.50", and an
        // element with none of these gets no line, though its children are still visited.
        string shown = text != null ? "\"" + text.text + "\""
            : image != null ? "image " + (image.sprite != null ? image.sprite.name : "-") + (image.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " fill {0:F2}", image.fillAmount) : "")
            : slider != null ? string.Format(CultureInfo.InvariantCulture, "slider {0:F2}", slider.value)
            : input != null ? "input \"" + input.text + "\""
            : element.GetComponent<Button>() != null ? "button"
            : graphic != null ? "area" : null;
        // Only shown elements get the alpha suffix, and only below 0.99: an alpha of 0.5 adds "
        // alpha 0.50".
        if (shown != null && graphic != null && graphic.alpha < 0.99f)
        {
            shown += string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", graphic.alpha);
        }
        if (shown != null)
        {
            screen.Append("  ").Append(element.name).Append(": ").Append(shown).Append('\n');
        }
        // Depth first in child order; every line has the same two-space indent whatever its depth.
        for (int i = 0; i < element.childCount; i++)
        {
            ShowElements(element.GetChild(i), screen);
        }
    }

    private static string Touched(bool reached, string name)
    {
        return reached ? "" : "nothing to touch named " + name + "\n";
    }
}
