// The example: does the engine's part. It loads the scene given as its argument (default 0, the
// title), then reads the user's actions from standard input, one a line, and runs frames as they ask;
// the game's Debug.Log lines are printed as they come.
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text actions in place of a player and a running engine. The constructor
/// registers the scenes and loads one, then Run splits each line into words and hands them to a
/// helper: clicks, slides, pointer presses, tilt, keys, pause, messages or a report. Simulated time
/// advances only through Wait, which steps EngineHost in equal slices of 1/fps. Show walks an
/// object and its children through the two Describe overloads to build a multi-line report.
/// Program.Main feeds standard input to Run line by line and prints each echo and result.
/// </summary>
public class Actions
{
    /// <summary>
    /// Frames per simulated second: Wait steps 1/fps seconds per frame, and the "fps" action
    /// replaces it for later waits.
    /// </summary>
    public float fps = 60;

    /// <summary>Starts the app: registers the scenes and loads the one to play, as the editor plays the open scene.</summary>
    public Actions(int scene = 0)
    {
        Scenes.Register();
        EngineHost.Load(scene);
    }

    public void Wait(float seconds)
    {
        // At least one frame always runs; at 60 fps, 0.5 s gives 30 frames, and 0.001 s rounds to
        // 0 but still steps once.
        int frames = Math.Max(1, (int)Math.Round(seconds * fps));
        for (int i = 0; i < frames; i++)
            EngineHost.Step(1f / fps);
    }

    /// <summary>Runs one action line and returns what it has to say (empty when nothing).</summary>
    public string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces between words are ignored; only spaces
        // separate words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string result = "";
        // wait, fps and show return at once without the extra input frame; every other known
        // action falls through to the frame stepped after the switch.
        switch (words[0])
        {
            case "wait": Wait(Number(words, 1)); return "";
            case "fps": fps = Number(words, 1); return "";
            // The remaining words are joined again so an object name containing spaces still
            // matches.
            case "show": return Show(string.Join(' ', words, 1, words.Length - 1));
            case "click": result = Click(words[1]); break;
            case "slide": result = Slide(words[1], Number(words, 2)); break;
            case "press": Pointer(true); break;
            case "release": Pointer(false); break;
            // Only x is set, and the tilt holds until another tilt replaces it.
            case "tilt": Input.acceleration = new Vector3(Number(words, 1), 0, 0); break;
            // The key name is matched to KeyCode ignoring case.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
            case "pause": EngineHost.Pause(true); break;
            case "resume": EngineHost.Pause(false); break;
            case "send": result = SendMessage(words); break;
            default: return "unknown action: " + words[0] + " (wait, fps, click, slide, press, release, tilt, key, pause, resume, send, show)";
        }
        // Each input takes a frame, as a touch does on a device.
        Wait(1f / fps);
        return result;
    }

    static float Number(string[] words, int index)
    {
        // Invariant culture keeps "0.5" parsing the same whatever the machine's locale.
        return float.Parse(words[index], CultureInfo.InvariantCulture);
    }

    static GameObject Named(string name, bool activeOnly)
    {
        GameObject found = GameObject.Find(name);
        // GameObject.Find sees only active objects; the inactive search is tried only when
        // activeOnly is false and nothing active was found.
        return found != null || activeOnly ? found : EngineHost.FindInactive(name);
    }

    /// <summary>A press lands on an active child that covers the button with its own enabled raycast image and button.</summary>
    string Click(string name)
    {
        GameObject go = Named(name, true);
        if (go == null || go.GetComponent<Button>() == null)
            return Named(name, false) != null ? name + " is inactive" : "no button " + name;
        Button target = go.GetComponent<Button>();
        // Only direct children are checked, and the loop keeps overwriting target, so the last
        // qualifying child takes the press.
        foreach (Transform child in go.transform)
        {
            Image cover = child.GetComponent<Image>();
            Button button = child.GetComponent<Button>();
            if (child.gameObject.activeSelf && cover != null && cover.enabled && cover.raycastTarget && button != null && button.enabled)
                target = button;
        }
        if (!target.interactable)
            return target.name + " is not interactable";
        target.onClick.Invoke();
        // Empty when the named button itself was pressed; otherwise names the covering child that
        // took it.
        return target == go.GetComponent<Button>() ? "" : "pressed " + target.name;
    }

    string Slide(string name, float value)
    {
        GameObject go = Named(name, true);
        if (go == null || go.GetComponent<Slider>() == null)
            return "no active slider " + name;
        // Slider.value clamps to the slider's range and raises onValueChanged, as a drag would.
        go.GetComponent<Slider>().value = value;
        return "";
    }

    static void Pointer(bool down)
    {
        // Every MonoBehaviour on the one object tagged PlayerInput that handles the event gets its
        // own fresh PointerEventData.
        foreach (MonoBehaviour mb in GameObject.FindGameObjectWithTag("PlayerInput").GetComponents<MonoBehaviour>())
        {
            if (down && mb is IPointerDownHandler d)
                d.OnPointerDown(new PointerEventData());
            if (!down && mb is IPointerUpHandler u)
                u.OnPointerUp(new PointerEventData());
        }
    }

    /// <summary>
    /// Expects "send object method numbers…"; "send Player Boost 2 0.5" finds Player even if
    /// inactive and passes {2f, 0.5f}.
    /// </summary>
    static string SendMessage(string[] words)
    {
        GameObject go = Named(words[1], false);
        if (go == null)
            return "no object " + words[1];
        object[] args = new object[words.Length - 3];
        for (int i = 3; i < words.Length; i++)
            args[i - 3] = Number(words, i);
        // A false return from EngineHost.Send is reported as the method missing on that object.
        return EngineHost.Send(go, words[2], args) ? "" : "no method " + words[2] + " on " + words[1];
    }

    /// <summary>
    /// Whether the object is active, where it is, and the texts, fills, slider values, playing sounds
    /// and terrains on it and its active children.
    /// </summary>
    public static string Show(string name)
    {
        GameObject go = Named(name, false);
        if (go == null)
            return "no object " + name;
        StringBuilder text = new StringBuilder();
        text.Append(name).Append(go.activeInHierarchy ? " active" : " inactive").Append(" at ").Append(go.transform.position);
        // For an active object, inactive children are left out of the report; for an inactive one,
        // every child is listed.
        Describe(go, text, go.activeInHierarchy);
        return text.ToString();
    }

    static void Describe(GameObject go, StringBuilder text, bool activeOnly)
    {
        // Each component yields at most one line, from the first case that fits; images appear
        // only when partly filled and sounds only while playing.
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is TMP_Text t)
                text.Append("\n  ").Append(go.name).Append(": \"").Append(t.text.Replace("\n", "\\n")).Append('"');
            else if (c is Text legacy)
                text.Append("\n  ").Append(go.name).Append(": \"").Append(legacy.text).Append('"');
            else if (c is TextMesh mesh)
                text.Append("\n  ").Append(go.name).Append(": \"").Append(mesh.text).Append('"');
            else if (c is Slider s)
                text.Append("\n  ").Append(go.name).Append(" slider ").Append(s.value.ToString("0.##", CultureInfo.InvariantCulture));
            else if (c is Image i && i.fillAmount < 1)
                text.Append("\n  ").Append(go.name).Append(" fill ").Append(i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            else if (c is AudioSource a && a.isPlaying)
                text.Append("\n  ").Append(go.name).Append(" playing ").Append(a.clip != null ? a.clip.name : "no clip");
            else if (c is Terrain terrain)
                Describe(go.name, terrain.terrainData, text);
        }
        // Recursion is depth-first, so an object's lines come before its children's.
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf || !activeOnly)
                Describe(child.gameObject, text, activeOnly);
    }

    /// <summary>A terrain's lowest and highest height in world units and its paint's textures.</summary>
    static void Describe(string name, TerrainData data, StringBuilder text)
    {
        // Starting at the extremes lets the first sample replace both bounds.
        float lowest = float.MaxValue, highest = float.MinValue;
        for (int y = 0; y < data.heightmapHeight; y++)
            for (int x = 0; x < data.heightmapWidth; x++)
            {
                float height = data.GetHeight(x, y);
                lowest = Math.Min(lowest, height);
                highest = Math.Max(highest, height);
            }
        text.Append("\n  ").Append(name).Append(" terrain heights ").Append(lowest.ToString("0.##", CultureInfo.InvariantCulture))
            .Append(" to ").Append(highest.ToString("0.##", CultureInfo.InvariantCulture)).Append(", paint");
        // Paint textures are listed in prototype order, with "none" for a prototype that has no
        // texture.
        foreach (SplatPrototype splat in data.splatPrototypes)
            text.Append(" \"").Append(splat.texture != null ? splat.texture.name : "none").Append('"');
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The scene index comes from the first argument, or 0 when none is given.
        Actions actions = new Actions(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        // ReadLine returns null at the end of input, which ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            // Echoing the trimmed action before running it places any Debug.Log lines its frames
            // print directly under it.
            Console.WriteLine("> " + line.Trim());
            string result = actions.Run(line);
            if (result.Length > 0)
                Console.WriteLine(result);
        }
    }
}
