// The console host: loads a scene, runs its frames and takes typed commands, one a line, printing
// the screen after each. It does the engine's part (pointer, frames) and no more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A command and all of its frames finish before the next line is read, so each printed screen
/// belongs to the line above it.
/// </summary>
public static class Host
{
    /// <summary>Three seconds: enough for a ball to land and a finished level to reach its screen.</summary>
    public const int FramesAfterCommand = 180;

    public static void Main(string[] args)
    {
        Engine.LoadScene(args.Length > 0 ? args[0] : "Main");
        // One frame runs before any input is read, so even the first command acts on a scene that
        // has already been stepped once.
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A blank line is skipped and prints no screen.
            if (line.Trim() == "")
                continue;
            try
            {
                // Only three kinds of error are caught: an unknown command or missing object
                // (ArgumentException), a missing word such as "drag A" (IndexOutOfRangeException
                // from words[2]), and a non-number after wait (FormatException); any other
                // exception leaves Main.
                Run(line);
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine(e.Message);
            }
            // This is printed after a caught error too, and a command that threw skips the closing
            // 180 frames.
            Console.WriteLine(Screen());
        }
    }

    /// <summary>tap NAME, drag FROM TO, click PATH, type PATH TEXT, wait N or show; then three seconds.</summary>
    public static void Run(string command)
    {
        // The line is split into at most three words, and the third keeps the rest of the line, so
        // "type Form/Name two words" sets the text "two words".
        var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap":
                var point = ScreenPoint(words[1]);
                Press(point, true);
                Press(point, false);
                break;
            case "drag":
                // Both points are looked up before the pointer goes down, so an unknown name fails
                // without any press.
                Vector3 from = ScreenPoint(words[1]), to = ScreenPoint(words[2]);
                Press(from, true);
                // The pointer moves in tenths of the way: from (0,0) to (100,0) it goes down at 0,
                // moves through 10, 20 … 100 and lifts at 100, twelve frames in all.
                for (int i = 1; i <= 10; i++)
                    Press(from + (to - from) * (i / 10f), true);
                Press(to, false);
                break;
            case "click":
                // The listeners are invoked directly, with no pointer event and no frame.
                Find<Button>(words[1]).onClick.Invoke();
                break;
            case "type":
                // "type PATH" with no text empties the field.
                Find<InputField>(words[1]).text = words.Length > 2 ? words[2] : "";
                break;
            case "wait":
                // "wait N" runs N frames and then the usual 180 more.
                Engine.Step(int.Parse(words[1]));
                break;
            case "show":
                break;
            default:
                throw new ArgumentException("Commands: tap NAME, drag FROM TO, click PATH, type PATH TEXT, wait N, show");
        }
        // Every command that didn't throw reaches this, show included, so "show" still runs 180
        // frames with no input.
        Engine.Step(FramesAfterCommand);
    }

    private static void Press(Vector3 screen, bool down)
    {
        // Each pointer state gets a frame of its own, so a tap is down in one frame and up in the
        // next.
        Engine.SetPointer(screen, down);
        Engine.Step();
    }

    private static Vector3 ScreenPoint(string name)
    {
        // This matches by name through GameObject.Find, unlike click and type, which match a path
        // suffix.
        var target = GameObject.Find(name) ?? throw new ArgumentException("No active object " + name);
        return Camera.main.WorldToScreenPoint(target.transform.position);
    }

    /// <summary>The first active, enabled component of that type whose object's path ends with PATH.</summary>
    private static T Find<T>(string path) where T : Behaviour
    {
        // The walk is depth-first from the roots with no prefix, so paths read
        // "Canvas/Panel/Button" and the first match in that order wins.
        foreach (var (t, fullPath) in Walk(Engine.Roots.Select(r => r.transform), ""))
        {
            var found = t.GetComponent<T>();
            // A path matches whole or as a suffix that starts after a slash, so "Button" and
            // "Panel/Button" match "Canvas/Panel/Button" but "utton" does not.
            if (found != null && found.enabled && (fullPath == path || fullPath.EndsWith("/" + path)))
                return found;
        }
        throw new ArgumentException("No active " + typeof(T).Name + " at " + path);
    }

    private static IEnumerable<(Transform, string)> Walk(IEnumerable<Transform> level, string prefix)
    {
        // An inactive object is skipped together with its children, so only objects that are
        // active all the way up are yielded.
        foreach (var t in level.Where(t => t.gameObject.activeSelf))
        {
            string path = prefix + t.name;
            yield return (t, path);
            foreach (var below in Walk(Enumerable.Range(0, t.childCount).Select(t.GetChild), path + "/"))
                yield return below;
        }
    }

    /// <summary>Every active object that shows something, indented under its parents.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        foreach (var root in Engine.Roots)
            text.Append(Describe(root.transform, ""));
        return text.ToString();
    }

    private static string Describe(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf)
            return "";
        var shown = new StringBuilder();
        var label = t.GetComponent<Text>();
        if (label != null && label.enabled)
            shown.Append($" text \"{label.text}\"");
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled)
            shown.Append($" image({image.sprite?.name ?? "none"}, fill {image.fillAmount:0.##}, colour {image.color})");
        var button = t.GetComponent<Button>();
        if (button != null && button.enabled)
            shown.Append(" [button]");
        var input = t.GetComponent<InputField>();
        if (input != null && input.enabled)
            shown.Append($" input \"{input.text}\"");
        var renderer = t.GetComponent<Renderer>();
        // Unlike the other components, a renderer is listed without any enabled check.
        if (renderer != null)
            shown.Append($" renderer(colour {renderer.sharedMaterial?.color}, mesh {t.GetComponent<MeshFilter>()?.sharedMesh?.name}) at {t.position}");
        string below = string.Concat(Enumerable.Range(0, t.childCount).Select(i => Describe(t.GetChild(i), indent + "  ")));
        // A branch that shows nothing collapses to "", while a parent of something shown keeps its
        // name line, and each level is indented two more spaces.
        return shown.Length == 0 && below == "" ? "" : indent + t.name + shown + "\n" + below;
    }
}
