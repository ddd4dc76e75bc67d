// Each test plays the example's Main scene from a fresh start with no saved prefs
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so every test runs in its own freshly built scene.
/// </summary>
public abstract class SceneTest
{
    private readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        // Console.SetOut is process-wide, which is why the assembly turns off parallel test runs;
        // otherwise tests would capture each other's output.
        Console.SetOut(output);
        // Prefs are cleared before the build, so the scene's startup code sees a first run.
        PlayerPrefs.DeleteAll();
        MainScene.Build("Main");
    }

    // What the scripts logged and the stand-in printed
    protected string Output => output.ToString();

    protected static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            MainScene.Command(command);
        }
    }

    protected static void PlayUntil(Func<bool> done)
    {
        // Stops after 3000 frames at most. The assert below then fails the test instead of letting
        // it go on without the condition.
        for (int frame = 0; frame < 3000 && !done(); frame++)
        {
            Play("frames 1");
        }
        Assert.True(done());
    }

    protected static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    protected static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    protected static PlayerController Player(int lane) => Find<PlayerManager>().players[lane].GetComponent<PlayerController>();

    protected static PowerShieldController Shield(int lane) => Player(lane).shield.GetComponent<PowerShieldController>();

    // Every pickup spot gets this power coin
    protected static void OnlyPowerCoins(string name)
    {
        CoinSpawner coinSpawner = Find<CoinSpawner>();
        coinSpawner.pickupCountTotal = 0;
        // Keeps only coins with the given name. An unknown name leaves the collection empty.
        coinSpawner.powerupCollections = coinSpawner.powerupCollections.Where(coin => coin.name == name).ToArray();
    }

    protected static void KillAllPlayers()
    {
        // All three lanes hit a wall, then 16 frames pass so the deaths take effect.
        Play("enter Player0 WallHit", "enter Player1 WallHit", "enter Player2 WallHit", "frames 16");
    }
}
