/*
 * Drives the built scene from a text script. Run reads one line at a time and passes it to
 * Command, which splits off the first word. Depending on that word, Command sends pointer events
 * straight to the handlers of a named active object, waits, prints objects or texts, sets the
 * language index, presses Escape, pauses or resumes. Active looks objects up by name and reports
 * misses, while Describe and Path turn an object into a printable line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The commands of the start, one a line: tap NAME, drag NAME, wait SECONDS, show [NAME], lang INDEX, back,
/// pause, resume, quit.
/// </summary>
public partial class Scene
{
    /// <summary>
    /// Stops at the end of input, or when Command returns false on quit; every other line keeps the
    /// loop going.
    /// </summary>
    public void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // as in Unity, an exception in a script is logged and the game goes on
            try
            {
                if (!Command(line, output)) break;
            }
            catch (Exception e)
            {
                output.WriteLine("Exception: " + e);
            }
        }
    }

    /// <summary>Runs one command line; false on quit.</summary>
    public bool Command(string line, TextWriter output)
    {
        // The line is split once only, so a name may hold spaces: "tap Close Btn" gives the word
        // tap and the argument "Close Btn", which is trimmed again below.
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing and keep the script running.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tap":
                var target = Active(arg, output);
                if (target == null) break;
                var data = new PointerEventData();
                // Down, up and click go in that order to every such handler on the target object
                // itself, not on its parents, all with one shared event object.
                foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
                PlayerLoop.Frame();
                break;
            case "drag":
                var dragged = Active(arg, output);
                if (dragged == null) break;
                var drag = new PointerEventData();
                // Each drag phase is followed by its own PlayerLoop.Frame call, so begin, drag and
                // end fall on separate frames.
                foreach (var h in dragged.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(drag);
                PlayerLoop.Frame();
                foreach (var h in dragged.GetComponents<IDragHandler>()) h.OnDrag(drag);
                PlayerLoop.Frame();
                foreach (var h in dragged.GetComponents<IEndDragHandler>()) h.OnEndDrag(drag);
                PlayerLoop.Frame();
                break;
            case "wait":
                // Parsed with the invariant culture, so "wait 0.5" reads the same under any
                // locale; a bad number throws, and Run prints the exception.
                PlayerLoop.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "show":
                if (arg.Length > 0)
                {
                    var shown = Active(arg, output);
                    if (shown != null) output.WriteLine(Describe(shown));
                    break;
                }
                foreach (var text in root.GetComponentsInChildren<Text>())
                    output.WriteLine(Path(text.transform) + ": " + (text.text ?? "").Replace("\n", "\\n"));
                break;
            case "lang":
                // There is no range check here; the parsed index is just stored in
                // nextTargetLangIdx.
                languageManager.Instance.nextTargetLangIdx = int.Parse(arg, CultureInfo.InvariantCulture);
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                PlayerLoop.Frame();
                break;
            case "pause":
                PlayerLoop.Pause(true);
                break;
            case "resume":
                PlayerLoop.Pause(false);
                break;
            case "quit":
                // This is the only case that returns false, which makes Run stop.
                return false;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    /// <summary>The active object of that name in the scene (names are unique), else a message.</summary>
    GameObject Active(string name, TextWriter output)
    {
        // A name with slashes is read by GameObject.Find as a path; inactive objects are not
        // found, and callers skip the command on null.
        var found = GameObject.Find(name);
        if (found == null) output.WriteLine("no active object named " + name);
        return found;
    }

    /// <summary>Its place among its siblings (the last is drawn in front) and, for a Text, its text, font and size.</summary>
    static string Describe(GameObject go)
    {
        var parent = go.transform.parent;
        // The sibling index is zero based, so a third child of five prints as "sibling 2 of 5".
        var line = Path(go.transform) + (parent == null ? ": at the scene's top" : ": sibling " + go.transform.GetSiblingIndex() + " of " + parent.childCount);
        var text = go.GetComponent<Text>();
        if (text != null) line += ", text \"" + text.text + "\", font " + (text.font == null ? "none" : text.font.name) + ", size " + text.fontSize;
        return line;
    }

    static string Path(Transform t)
    {
        // Builds the path from the top down by recursion, e.g. "Scene/Field/room".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
