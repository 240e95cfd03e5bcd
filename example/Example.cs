// The engine's part of the game, in a console: it registers the scenes and resources (Scenes.cs),
// loads the first scene, then reads typed commands that stand in for the player and the device.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Example
{
    const double Moment = 0.1;
    const string Usage = "commands: click NAME | type NAME TEXT | tap | card ID X | hide ID | rotate landscape|portrait | wait SECONDS | screen";

    /// <summary>
    /// No argument plays the game; "main" runs the camera scenes with Main; "demo" opens the
    /// analytics check screen.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.FirstOrDefault() ?? "");
        string line;
        while ((line = Console.ReadLine()) != null)
            Execute(line);
    }

    public static void Start(string mode)
    {
        Host.Reset();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Scenes.Register(mode == "main");
        Host.Load(mode == "demo" ? "Demo" : "Splash");
        Host.Run(Moment);
    }

    /// <summary>
    /// Runs one command, then game time for a moment.
    /// </summary>
    public static void Execute(string line)
    {
        var words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "click":
                    Find<Button>(words[1])?.onClick.Invoke();
                    break;
                case "type":
                    var input = Find<InputField>(words[1]);
                    if (input != null)
                        input.text = words.Length > 2 ? words[2] : "";
                    break;
                case "tap":
                    Input.touchCount = 1;
                    break;
                case "card":
                    Find<TrackableBehaviour>("Card" + words[1])?.See(new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), 0, 0));
                    break;
                case "hide":
                    Find<TrackableBehaviour>("Card" + words[1])?.Lose();
                    break;
                case "rotate" when words[1] == "landscape" || words[1] == "portrait":
                    Screen.orientation = words[1] == "landscape" ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                    break;
                case "wait":
                    Host.Run(double.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    foreach (var root in Host.SceneRoots)
                        Print(root.transform, "");
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(Usage);
        }
        Host.Run(Moment);
    }

    static T Find<T>(string name) where T : Component
    {
        var found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
        if (found == null)
            Console.WriteLine("nothing active is named " + name);
        return found;
    }

    /// <summary>
    /// An active object and its active children, with their texts; a model whose renderer is off
    /// is marked unseen.
    /// </summary>
    static void Print(Transform t, string indent)
    {
        var go = t.gameObject;
        if (!go.activeSelf)
            return;
        var line = indent + go.name;
        var text = go.GetComponent<TextMeshProUGUI>();
        if (text != null)
            line += ": " + text.text.Replace('\n', ' ').Trim();
        var input = go.GetComponent<InputField>();
        if (input != null)
            line += " [" + input.text + "]";
        var model = go.GetComponent<Renderer>();
        if (model != null && !model.enabled)
            line += " (unseen)";
        Console.WriteLine(line);
        foreach (Transform child in t)
            Print(child, indent + "  ");
    }
}
