using System;
using UnityEngine;

/// <summary>
/// A group of mission targets. While enabled it counts the kills of its targets in DestroyedItems,
/// so an objective built later carries over the targets already destroyed.
/// </summary>
public class MissionDestructibles : MonoBehaviour
{
    public Transform[] DestructibleItems;
    public string LocalisedID;
    public string Description;
    public uint DestroyedItems;

    protected virtual void OnEnable()
    {
        EventManager.OnEnemyKilled += OnEnemyKilled;
    }

    protected virtual void OnDisable()
    {
        EventManager.OnEnemyKilled -= OnEnemyKilled;
    }

    private void OnEnemyKilled(Transform target)
    {
        if (DestructibleItems != null && Array.IndexOf(DestructibleItems, target) >= 0) DestroyedItems++;
    }
}
