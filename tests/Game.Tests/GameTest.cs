using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine afresh with PlayerPrefs in a file of its own, loads the scenes that play
/// registers and feeds them play's commands; what the game logs is kept in log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        Console.SetOut(log);
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    public void Dispose()
    {
        var errors = Engine.errors.ToList();
        Engine.Reset();
        File.Delete(prefs);
        Assert.Empty(errors);
    }

    protected static void Do(string command) => Program.Run(command);

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>The scene as the menu hands it on: the menu's managers run first, then the scene loads.</summary>
    protected static void Play(string scene, bool zombies = true)
    {
        Load("MainMenu");
        Engine.Step();
        Load(scene);
        if (!zombies) foreach (var s in Engine.Objects.Where(o => o.GetComponent<SpawnPoint>() != null).ToArray()) s.SetActive(false);
        Engine.Step();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static GameManager Game => Get<GameManager>("GameManager");
    protected static PlayerControl Player => Get<PlayerControl>("Player");

    protected static void Teleport(Vector3 to)
    {
        Player.transform.position = new Vector3(to.x, 0, to.z);
        Engine.Step();
    }
}
