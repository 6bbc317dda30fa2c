using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scenes that example/ builds, through its typed commands.</summary>
public abstract class Play
{
    /// <summary>Runs the commands; returns what the game printed, status lines included.</summary>
    protected static string Do(params string[] lines)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try { foreach (var line in lines) Console.WriteLine(Commands.Execute(line)); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    protected static void StartGame()
    {
        Commands.Start(1);
        Do("call Menu StartGame", "wait 0.02");
    }

    /// <summary>The game with the attack cycle switched off, so that a test runs one attack itself.</summary>
    protected static KrakenCoordinator Quiet()
    {
        StartGame();
        var kraken = One<KrakenCoordinator>();
        kraken.enabled = false;
        return kraken;
    }

    protected static T One<T>() where T : Component => Object.FindObjectsOfType<T>().First();
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static Transform Boat => GameObject.Find("BOTA").transform;
    protected static float Health => PlayerGloableConstraints.Health;
    protected static float Radius(Vector3 p) => MathF.Sqrt(p.x * p.x + p.z * p.z);
    protected static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    protected static GameObject Cannonball(Vector3 at) => Object.Instantiate(One<CannonShoot>().Projectile, at, Quaternion.identity);
}
