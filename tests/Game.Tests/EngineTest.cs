using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine: no objects, scenes, prefs or time.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>What the action logs to standard output.</summary>
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>Sets a field that the scene or the player's input would set.</summary>
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    protected static T Child<T>(Component parent, string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>A button with its label, as the UI prefabs hold it.</summary>
    protected static UIButton Button(Component parent)
    {
        UIButton button = Child<UIButton>(parent);
        button.Text = Child<Text>(button);
        return button;
    }
}
