using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example started as a player starts it, fed typed commands, with what it prints.
/// </summary>
sealed class Session
{
    readonly StringWriter output = new StringWriter();
    int read;

    public Session(string mode = "")
    {
        Console.SetOut(output);
        Example.Start(mode);
        Started = Do();
    }

    /// <summary>
    /// What the start printed.
    /// </summary>
    public string Started { get; }

    /// <summary>
    /// Runs the commands; returns what was printed since the last call.
    /// </summary>
    public string Do(params string[] commands)
    {
        foreach (var command in commands)
            Example.Execute(command);
        var all = output.ToString();
        var printed = all.Substring(read);
        read = all.Length;
        return printed;
    }

    public string Screen() => Do("screen");

    /// <summary>
    /// The scene's object of that name, active or not.
    /// </summary>
    public static Transform Get(string name) =>
        Host.SceneRoots.SelectMany(root => root.GetComponentsInChildren<Transform>(true)).First(t => t.name == name);

    public static bool Shown(string name) => Get(name).gameObject.activeInHierarchy;

    public static string Children(string name) => string.Join(" ", Get(name).Cast<Transform>().Select(t => t.name));
}
