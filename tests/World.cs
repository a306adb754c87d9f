using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's world and the game's events are static: the tests run one at a time, each from a fresh world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected World()
    {
        Host.Reset();
        foreach (var type in typeof(RatingSystem).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Step();
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindAnyObjectByType<T>();
}

public static class Fields
{
    public static T Get<T>(this object target, string field)
    {
        for (var type = target.GetType(); ; type = type.BaseType)
            if (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is { } info)
                return (T)info.GetValue(target);
    }
}
