/*
 * Each frame, Update checks every active convoy target against Destination, and the arrived list
 * makes sure each target is reported only the first time it gets close enough.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Convoy targets heading for a destination; raises TargetsReachedDestinationChanged once for each
/// target that comes within ArrivalDistance of it.
/// </summary>
public class ConvoyObjective : MissionDestructibles
{
    public Transform Destination;
    public float ArrivalDistance = 10f;

    public event Action<Transform> TargetsReachedDestinationChanged;

    private readonly List<Transform> arrived = new List<Transform>();

    void Update()
    {
        if (Destination == null || DestructibleItems == null) return;

        for (int i = 0; i < DestructibleItems.Length; i++)
        {
            Transform target = DestructibleItems[i];
            // Missing, inactive and already reported targets are skipped. An inactive target can
            // still be reported later, once it is active again and near enough.
            if (target == null || !target.gameObject.activeInHierarchy || arrived.Contains(target)) continue;

            // The check is inclusive: with ArrivalDistance 10, a target exactly 10 units away
            // counts as arrived.
            if (Vector3.Distance(target.position, Destination.position) <= ArrivalDistance)
            {
                arrived.Add(target);
                if (TargetsReachedDestinationChanged != null) TargetsReachedDestinationChanged(target);
            }
        }
    }
}
