/*
 * Builds the scene, then reads commands from standard input one line at a time and turns each into
 * engine frames, key presses, a tilt, NGUI clicks, presses and slider drags, or a text dump of the
 * screen. Main loops over Run, which trims the line, skips blanks and '#' lines, splits off the
 * first word and hands the rest to Do. When Do returns false, Run prints the usage line. Target
 * makes sure an addressed object exists and is active, and Show reads the game's singletons and
 * live components.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The console player: builds the scene, then turns typed commands (one a line) into frames and
/// the input a phone gives, until the input ends, `quit`, or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed after an unknown or malformed command; the loop still goes on to the next line.
    /// </summary>
    const string Usage = "usage: frames N | key NAME | tilt X | click PATH | press PATH | release PATH | slide PATH V | show | background | foreground | quit";

    public static void Main(string[] args)
    {
        Scene.Build();
        string line;
        // The quit flag is checked before reading, so no further line is read once a frame or
        // command has asked to quit; Run does all the work, so the loop body stays empty.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>Runs one command line; false when the player should end.</summary>
    public static bool Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with '#' succeed without effect, so command scripts can
        // hold comment lines.
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        // Only the first space splits command from argument: "slide GUI/Screen/Options/Sensitivity
        // 0.5" gives "slide" and "GUI/Screen/Options/Sensitivity 0.5", which Do splits again at
        // its last space.
        int space = line.IndexOf(' ');
        if (!Do(space < 0 ? line : line.Substring(0, space), space < 0 ? "" : line.Substring(space + 1).Trim()))
        {
            Console.WriteLine(Usage);
        }
        // Returning the quit flag here lets a quit command or button stop Main's loop at once.
        return !Engine.QuitRequested;
    }

    /// <summary>Carries out one command; false when it is unknown or malformed.</summary>
    static bool Do(string command, string rest)
    {
        float number;
        switch (command)
        {
            case "frames":
                int n;
                // A negative or non-integer count is malformed, while zero runs no frame; the loop
                // also stops early when a frame asks to quit.
                if (!int.TryParse(rest, out n) || n < 0)
                {
                    return false;
                }
                for (int i = 0; i < n && !Engine.QuitRequested; i++)
                {
                    Engine.Frame();
                }
                return true;
            case "key":
                KeyCode key;
                // Enum.TryParse also accepts numeric strings such as "97", so IsDefined and the
                // leading-digit check leave only exact, case-sensitive KeyCode names. An empty
                // rest fails TryParse first, so rest[0] is never read on an empty string.
                if (!Enum.TryParse(rest, out key) || !Enum.IsDefined(typeof(KeyCode), key) || char.IsDigit(rest[0]))
                {
                    return false;
                }
                Engine.PressKey(key);
                return true;
            case "tilt":
                if (!TryNumber(rest, out number))
                {
                    return false;
                }
                // Only x comes from the command: "tilt 0.3" sets (0.3, -1, 0).
                Engine.SetAcceleration(new Vector3(number, -1f, 0f));
                return true;
            case "click":
            case "press":
            case "release":
                if (rest.Length == 0)
                {
                    return false;
                }
                // Target prints its own message when the object is missing or inactive; the
                // command still counts as well formed, so no usage line follows.
                var go = Target(rest);
                if (go != null && command == "click")
                {
                    UICamera.Click(go);
                }
                else if (go != null)
                {
                    UICamera.Press(go, command == "press");
                }
                return true;
            case "slide":
                // The value is taken after the last space, so the path itself may contain spaces.
                int last = rest.LastIndexOf(' ');
                if (last < 0 || !TryNumber(rest.Substring(last + 1), out number))
                {
                    return false;
                }
                string path = rest.Substring(0, last).Trim();
                var target = Target(path);
                var slider = target != null ? target.GetComponent<UISlider>() : null;
                // An object without a UISlider gets a message and still returns true, like a
                // missing target.
                if (target != null && slider == null)
                {
                    Console.WriteLine("no slider at " + path);
                }
                else if (slider != null)
                {
                    slider.value = number;
                    slider.FinishDrag();
                }
                return true;
            case "show":
                if (rest.Length > 0)
                {
                    return false;
                }
                Console.WriteLine(Show());
                return true;
            case "background":
            case "foreground":
                if (rest.Length > 0)
                {
                    return false;
                }
                Engine.Pause(command == "background");
                return true;
            case "quit":
                Application.Quit();
                return true;
        }
        return false;
    }

    /// <summary>The screen as text: state, active views with their labels, body and the run's numbers, flag and background.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        var state = Singleton<StateMachine>.Instance.CurrentState;
        text.AppendLine("state: " + (state != null ? state.m_stateName : "none") + " (game " + Singleton<GameSystem>.Instance.State + ")");
        foreach (var view in Engine.AllComponents<UIView>())
        {
            var labels = view.GetComponentsInChildren<UILabel>().Where(l => l.enabled).Select(l => "\"" + l.text + "\"");
            text.AppendLine("view " + view.name + ": " + string.Join(" ", labels));
        }
        var body = Singleton<BodyController>.Instance;
        var data = Singleton<PlayerData>.Instance;
        text.AppendLine(string.Format(CultureInfo.InvariantCulture,
            "body: {0}{1}  distance: {2:0.0}  best: {3}  money: {4}  complexity: {5}",
            body.m_body.BodyState, body.m_body.IsRagdoll ? " ragdoll" : "", body.CurrDistance,
            data.BestDistance < -99999f ? "none" : data.BestDistance.ToString("0.0", CultureInfo.InvariantCulture),
            data.Money, Singleton<ObjectManager>.Instance.Complexity));
        text.Append(string.Format(CultureInfo.InvariantCulture, "coins x{0}  gravity: {1:0.##}  timeScale: {2:0.##}",
            data.m_coinMultiplier, Physics.gravity.y, Time.timeScale));
        if (GUI.LastLabel != null)
        {
            text.Append("  gui: " + GUI.LastLabel);
        }
        var flag = Scene.Find("Flag"); // null while hidden: Find sees live objects only
        // Min and Max need at least one live BackgroundObject, and the Circle lookup needs that
        // object to exist.
        var strip = Engine.AllComponents<BackgroundObject>().ToArray();
        text.AppendLine();
        text.Append(string.Format(CultureInfo.InvariantCulture, "flag: {0}  background: {1:0.0} to {2:0.0}  circle: {3:0.0}",
            flag != null ? flag.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) : "hidden",
            strip.Min(b => b.Left), strip.Max(b => b.Right), Scene.Find("Background/Circle").transform.eulerAngles.z));
        return text.ToString();
    }

    static bool TryNumber(string s, out float value)
    {
        // NumberStyles.Float allows a sign, surrounding whitespace and an exponent, so "-2.5e-1"
        // reads as -0.25 in any locale.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>The live object at path, or null after saying there is none.</summary>
    static GameObject Target(string path)
    {
        var go = Scene.Find(path);
        // An object that is found but inactive in the hierarchy counts as absent.
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine("no live object at " + path);
            return null;
        }
        return go;
    }
}
