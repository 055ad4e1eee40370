/*
 * Abstract MonoBehaviour whose subclasses provide a selection callback setter, a setup from a
 * position in a data list, and an index getter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeVel;

public abstract class PooledScrollRectElement<T> : MonoBehaviour {
    public int index;

    public abstract void SetCallback(Action<MenuPart<T>> cb);

    public abstract void Setup(int placement, List<T> allData);

    public abstract int GetIndex();
}
