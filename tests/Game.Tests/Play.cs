// Each test starts the example afresh, with no save file, and plays it by the example's own commands.
// The engine's state is static, so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out, errors = Console.Error;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
        Console.SetError(output);
    }

    /// <summary>Opens a scene; the battle plays Menu.level (0 is "Level 1").</summary>
    protected static void Start(int scene, int level = 0)
    {
        Menu.level = level;
        Program.Start(scene, null);
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    protected static GameObject Find(string name) => Program.Find(name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
    /// <summary>What the game printed, with the exceptions that the engine logs.</summary>
    protected string Said => output.ToString();

    /// <summary>Deals a card the unit of that kind ("archer", "sword" or "witch") and level, where a test needs a given card.</summary>
    protected static void Deal(string card, string kind, int level = 0)
    {
        var unit = Get<UnitManager>(card);
        unit.unitLevel = level;
        Get<UnityEngine.UI.Image>(card).sprite = (kind == "archer" ? unit.archerSprite : kind == "sword" ? unit.swordSprite : unit.witchSprite)[level];
    }

    /// <summary>Runs the game in steps of a tenth of a second until the condition holds, for at most the given seconds.</summary>
    protected static void WaitUntil(System.Func<bool> condition, float seconds = 120)
    {
        for (int i = 0; i < seconds * 10 && !condition(); i++) Run("wait 0.1");
        Assert.True(condition());
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(errors);
    }
}
