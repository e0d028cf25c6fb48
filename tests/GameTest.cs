// Shared base for the tests: a fresh engine, the example's scenes, and the host's commands.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    static bool registered;

    protected GameTest()
    {
        EngineHost.Reset();
        if (!registered) { Scenes.Register(); registered = true; }
    }

    /// <summary>Loads a scene as the game would and runs its first frame.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Step(Commands.Frame);
    }

    protected static void Do(params string[] lines)
    {
        foreach (var l in lines) Commands.Run(l, System.IO.TextWriter.Null);
    }

    protected static void Wait(float seconds) => Commands.Wait(seconds);
    protected static bool Reported(string kind, string text) => EngineHost.Log.Contains(kind + ": " + text);
    protected static GameObject Find(string name) => EngineHost.SceneObjects.FirstOrDefault(g => g.name == name);
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static Player P => Player.current;
    protected static void NoErrors() => Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));

    /// <summary>Places the player, at rest, as a test's shortcut to walking there.</summary>
    protected static void Put(Vector3 at)
    {
        P.transform.position = at;
        P.playerRB.velocity = Vector3.zero;
    }
}
