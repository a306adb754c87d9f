using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's world and the game's events are static: the tests run one at a time, each from a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected World()
    {
        // Static delegate fields in the game's assembly are cleared. Otherwise handlers left from
        // earlier tests, bound to destroyed objects, would still fire.
        Host.Reset();
        foreach (var type in typeof(RatingSystem).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
        // Scenes are registered only after the reset.
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        // The step lets the scene load, so the scene is built and awake when Load returns.
        Host.Step();
    }

    // Level1 built and woken, before its first frame; without the laser where a test needs no deaths.
    protected static void Level1(bool laser = true)
    {
        Load("Level1");
        // Toggled before the first frame, so a disabled laser never starts its cycle.
        Find<LaserOfDeath>().gameObject.SetActive(laser);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindAnyObjectByType<T>();
    protected static T[] FindAll<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None);

    /// <summary>
    /// Cloud texts are read from each cloud's "tmp" text field.
    /// </summary>
    protected static string[] Clouds() => FindAll<Cloud>().Select(c => c.Get<TMPro.TextMeshProUGUI>("tmp").text).ToArray();

    protected static string Output(Action action)
    {
        var writer = new StringWriter();
        var console = Console.Out;
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            // The console is restored even if the action throws.
            Console.SetOut(console);
        }
        return writer.ToString();
    }
}
