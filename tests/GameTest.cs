using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player afresh with the example's scenes and the test panel, and drives it with the
/// host's own commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        PlayerProfile.pProfile = new PlayerProfile();
        Console.SetOut(output);
        Host.Start(true);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Host.Run(command);
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame(Host.FrameTime);
    }

    protected static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static string TextOf(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    /// <summary>Rolls the dice with the test panel and waits out the spin and the undo window.</summary>
    protected static void Roll(string dice, int number)
    {
        Run("set TestDice " + number, "tap " + dice, "wait 3.5");
    }

    protected static void NewProfile(string name)
    {
        PlayerProfile.pProfile.CreateNewUser(name).MoveNext();
    }
}
