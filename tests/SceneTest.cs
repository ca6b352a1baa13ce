using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the example's scene, started against the stand-in game server, with a data folder of its own.
/// </summary>
public abstract class SceneTest : IDisposable
{
    static readonly GameServer server = new GameServer();
    static int players;
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Console.SetOut(output);
        Restart();
    }

    /// <summary>Starts the app and lets its start finish.</summary>
    protected static void Restart()
    {
        Scene.Start();
        Scene.Run(10);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Scene.Execute(command);
    }

    /// <summary>Fills the sign-up form for a player the server has not seen and presses Play.</summary>
    protected static string SignUp()
    {
        var name = "player" + ++players + DateTime.Now.Ticks;
        Do("type NameInput " + name, "type EmailInput " + name + "@example.com", "type PasswordInput secret1",
            "toggle RulesToggle", "click PlayButton");
        return name;
    }

    protected static T Get<T>(string name) => Scene.Find(name).GetComponent<T>();
    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    protected static bool Shown(string name) => Scene.Find(name) != null;
    protected static float Scale(string name) => Scene.Find(name).transform.localScale.x;

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
    }
}
