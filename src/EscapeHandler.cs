using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

/// <summary>
/// The back key (Android back, Escape): a press runs the callback registered with the highest
/// priority, which is the panel on top.
/// </summary>
public class EscapeHandler : Singleton<EscapeHandler>
{
    readonly SortedList<int, Action> callbacks = new SortedList<int, Action>();

    public void Register(int priority, Action callback)
    {
        callbacks[priority] = callback;
    }

    public void UnRegister(int priority)
    {
        callbacks.Remove(priority);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && callbacks.Count > 0)
        {
            callbacks.Values[callbacks.Count - 1]();
        }
    }
}
