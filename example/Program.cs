// The example host: plays Unity's part for the game. It loads build index 0, then reads commands
// from standard input, one a line, and runs one frame after each (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 1 / 30f;

    /// <summary>
    /// Set by the Application.quitting handler added in Start; Run and Command return its negation,
    /// which is what ends Main's read loop when the game itself quits.
    /// </summary>
    static bool quit;

    /// <summary>
    /// Starts the player as Unity does: registers the scenes, loads build index 0 and runs its
    /// first frame, so that what the scene asked for at its start has answered.
    /// </summary>
    public static void Start(bool testPanel)
    {
        // Cleared before the handler is added, so a flag left set earlier does not stop the new
        // run at once.
        quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register(testPanel);
        SceneManager.LoadScene(0);
        Engine.Frame(FrameTime);
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command and then one frame; false once the player should stop.</summary>
    public static bool Run(string line)
    {
        // Only FormatException, from a number or bool that does not parse, and
        // IndexOutOfRangeException, from a command missing a word such as a bare tap, are caught;
        // any other exception ends Main.
        try
        {
            return Command(line);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // The unreadable line is echoed and no frame runs; the loop goes on unless the game
            // has already quit.
            Console.WriteLine("cannot read \"" + line + "\": " + e.Message);
            return !quit;
        }
    }

    static bool Command(string line)
    {
        // Runs of spaces collapse, so "tap   Dice" gives ["tap", "Dice"]; an all-blank line gives
        // no words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return !quit;
        // Only set uses rest: words after the second are rejoined with single spaces, so "set Name
        // hello   there" gives "hello there", and a two-word line gives "".
        string rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
                // Time is counted by adding FrameTime to a float, so wait 1 runs about 30 frames
                // here plus the one after the switch; a quit during the wait stops it early.
                for (float t = 0; t < seconds && !quit; t += FrameTime)
                    Engine.Frame(FrameTime);
                break;
            case "show":
                if (words.Length > 1)
                    ShowFields(Find(words[1]));
                else
                    foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
                        Show(go.transform, "");
                break;
            case "tap":
                GameObject tapped = Find(words[1]);
                // A tap is a SendMessage of OnMouseDown; DontRequireReceiver keeps an object
                // without that method from raising an error.
                if (tapped != null)
                    tapped.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                break;
            case "call":
                GameObject target = Find(words[1]);
                // The fourth word, if any, becomes the single argument through Argument; later
                // words are ignored.
                if (target != null)
                    target.SendMessage(words[2], words.Length > 3 ? Argument(words[3]) : null);
                break;
            case "set":
                Set(Find(words[1]), rest);
                break;
            default:
                Console.WriteLine("commands: tap NAME, call NAME METHOD [ARG], set NAME VALUE, wait SECONDS, show [NAME], quit");
                return !quit;
        }
        // Every handled command, even show, which changes nothing, is followed by one frame.
        Engine.Frame(FrameTime);
        return !quit;
    }

    /// <summary>
    /// GameObject.Find only finds active objects, so anything inactive, or under an inactive
    /// parent, is reported missing and null is returned; every caller checks for null.
    /// </summary>
    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            Console.WriteLine("no active object named " + name);
        return go;
    }

    /// <summary>
    /// "3" becomes int 3, "3.5" float 3.5, "1e3" float 1000 since the integer style rejects
    /// exponents, and anything else, as "Blue", stays a string.
    /// </summary>
    static object Argument(string word)
    {
        int i;
        float f;
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            return i;
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            return f;
        return word;
    }

    static void Set(GameObject go, string value)
    {
        if (go == null)
            return;
        // Toggle is tried before Text; bool.Parse takes "true" or "false" in any letter case and
        // throws FormatException on anything else, which Run reports.
        if (go.GetComponent<Toggle>() != null)
            go.GetComponent<Toggle>().isOn = bool.Parse(value);
        else if (go.GetComponent<Text>() != null)
            go.GetComponent<Text>().text = value;
        else
            Console.WriteLine(go.name + " has no Text or Toggle");
    }

    static void Show(Transform t, string indent)
    {
        // The return skips the whole subtree, so an active child under an inactive parent is never
        // printed.
        if (!t.gameObject.activeSelf)
            return;
        string line = indent + t.name;
        Text text = t.GetComponent<Text>();
        if (text != null)
            line += " \"" + text.text + "\"";
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null)
            line += toggle.isOn ? " [on]" : " [off]";
        // Position, scale and rotation appear only when they differ from zero, one and zero, so a
        // default object prints as its name alone.
        if (t.localPosition != Vector3.zero)
            line += " at " + t.localPosition;
        if (t.localScale != Vector3.one)
            line += " scale " + t.localScale;
        if (t.localRotation.eulerAngles != Vector3.zero)
            line += " rotation " + t.localRotation.eulerAngles;
        Console.WriteLine(line);
        foreach (Transform child in t)
            Show(child, indent + "  ");
    }

    static void ShowFields(GameObject go)
    {
        if (go == null)
            return;
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            Console.WriteLine(script.GetType().Name + ":");
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                Console.WriteLine("  " + f.Name + " = " + Describe(f.GetValue(script)));
        }
    }

    /// <summary>
    /// Unity objects print by name and arrays element by element through this same method, so a
    /// players array prints as [BluePlayer, GreenPlayer, RedPlayer, YellowPlayer]; other values use
    /// InvariantCulture, so 0.5 prints as 0.5.
    /// </summary>
    static string Describe(object value)
    {
        if (value == null)
            return "null";
        if (value is UnityEngine.Object)
            return ((UnityEngine.Object)value).name;
        if (value is Array)
            return "[" + string.Join(", ", ((Array)value).Cast<object>().Select(Describe)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The prefs file is opened before the first scene is built and saved only after the read
        // loop ends, whether by quit, a quitting game or end of input.
        PlayerPrefs.Open("game.prefs");
        Host.Start(args.Contains("--test-panel"));
        string line;
        // ReadLine returns null at end of input, which ends the loop just as a false from Run
        // does.
        while ((line = Console.ReadLine()) != null && Host.Run(line))
        {
        }
        PlayerPrefs.Save();
    }
}
