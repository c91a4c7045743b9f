using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Each test starts the game as the example does and drives it with typed commands. </summary>
public abstract class Play : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();

    protected Play()
    {
        Console.SetOut(Log);
        Game.Setup();
        Host.Seed(1);
    }

    public void Dispose() => Assert.Empty(Host.Errors);

    /// <summary> Commands separated by ';', as they would be typed. </summary>
    protected static void Do(string commands)
    {
        foreach (var line in commands.Split(';'))
            Game.Command(line.Trim());
    }

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static T Find<T>(string name) where T : Component =>
        Object.FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault(c => c.name == name);
    protected static AudioSource Music => Find<AudioSource>("Music");

    /// <summary> Joins the players, readies them, starts and waits past the countdown. </summary>
    protected static void ToGarden(int players)
    {
        Do("ui Play; wait 1");
        for (int i = 0; i < players; i++)
            Do("join; wait 0.02; " + i + " interact");
        Do("0 pause; wait 6");
    }

    protected static PlayerHub Hub(int i) => Object.FindObjectOfType<GardenGameManager>().Players[i].GetComponent<PlayerHub>();

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

    protected static PlotState Plot1 => Find<PlotTrigger>("Plot1").plotData.state;

    protected const string Mash = "0 interact; 0 interact; 0 interact; 0 interact; 0 interact; wait 0.1";

    /// <summary> Player 0 plows, seeds and waters plot 1 with the tools laid out in the garden. </summary>
    protected const string Cycle =
        "0 interact; wait 0.1; 0 hyper; " + Mash + "; 0 interact; " +
        "0 move 1 0; wait 0.5; 0 move 0 1; wait 0.25; 0 move 0 0; wait 0.1; 0 interact; " +
        "0 move -1 0; wait 0.5; 0 move 0 1; wait 0.15; 0 move 0 0; wait 0.1; 0 hyper; " + Mash + "; 0 interact; " +
        "0 move 1 0; wait 1; 0 move 0 0; wait 0.1; 0 interact; " +
        "0 move -1 0; wait 1; 0 move 0 1; wait 0.15; 0 move 0 0; wait 0.1; 0 hyper; " + Mash;
}
