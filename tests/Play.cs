/*
 * Gives the play tests a shared base: the constructor clears the engine and the game's static
 * score, lives and singletons, then starts the host, and helpers run host commands, capture
 * console output and look up loaded objects. Everything touched is static, so tests must not run
 * in parallel.
 */
using System;
using System.IO;
using System.Linq;
using Fenverio.WallBreaker;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host afresh, in a new temporary data folder, and types its commands.
public abstract class Play
{
    protected Play()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        GameManager.score = 0;
        GameManager.lives = 3;
        // Nulled so the new host cannot reach the last test's managers; Host.Start runs only once
        // all of this is cleared.
        GameManager.Instance = null;
        XMLManager.instance = null;
        Host.Start();
    }

    protected static string Run(params string[] lines)
    {
        var output = new StringWriter();
        // All lines write to one writer, so the result joins every command's output in order.
        foreach (string line in lines)
            Host.Execute(line, output);
        return output.ToString();
    }

    // Runs the lines and returns what the game logged meanwhile.
    protected static string Logged(params string[] lines)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run(lines);
        }
        finally
        {
            // Restored in finally so a throwing command cannot leave later tests writing into this
            // log.
            Console.SetOut(console);
        }
        return log.ToString();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Loaded skips inactive objects and anything Engine.Prefab took out, so prefabs are not
    /// counted.
    /// </summary>
    protected static int Count(string name) => Engine.Loaded().Count(o => o.name == name);
    protected static Vector2 Velocity(string name) => Find(name).GetComponent<Rigidbody2D>().linearVelocity;
    protected static string PanelText(string panel) => Find(panel).GetComponentInChildren<UnityEngine.UI.Text>().text;

    protected static void AssertNear(float x, float y, Vector2 actual)
    {
        // Precision 2 rounds both sides to two decimals, so 1.004 matches 1.0.
        Assert.Equal(x, actual.x, 2);
        Assert.Equal(y, actual.y, 2);
    }

    // From the menu into Level01, past the ready panel.
    protected static void StartLevel01(string name = "Alice") => Run($"type Name {name}", "click Menu StartGame", "wait 1.1");
}
