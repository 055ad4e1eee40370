/*
 * Runs a death sequence and then calls the given callback once. The base class completes at once,
 * and overrides of DoDeath can call Complete later.
 */
using System;using UnityEngine;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;


public class Death : MonoBehaviour
{
    private Action callback;

    public void DoDeath(Action cb)
    {
        callback = cb;
        DoDeath();
    }

    protected virtual void DoDeath()
    {
        Complete();
    }

    protected virtual void Complete()
    {
        if (callback != null)
        {
            callback();
        }
        callback = null;
    }
}
