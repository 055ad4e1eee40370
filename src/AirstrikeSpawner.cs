using UnityEngine;

/// <summary>
/// Targets for the airstrike: living ships on the Enemy layer.
/// </summary>
public static class AirstrikeSpawner
{
    /// <summary>Gone, or its Health is dead.</summary>
    public static bool TargetDead(Transform target)
    {
        if (target == null)
            return true;
        Health health = target.GetComponent<Health>();
        return health != null && !health.IsAlive();
    }

    /// <summary>The closest living enemy (its root) within radius of centre, or null.</summary>
    public static Transform FindClosedTarget(Transform centre, float radius)
    {
        Transform closest = null;
        float closestDistance = float.MaxValue;
        foreach (Collider collider in Physics.OverlapSphere(centre.position, radius, 1 << LayerMask.NameToLayer("Enemy")))
        {
            Transform root = collider.transform.root;
            float distance = Vector3.Distance(centre.position, root.position);
            if (!TargetDead(root) && distance < closestDistance)
            {
                closest = root;
                closestDistance = distance;
            }
        }
        return closest;
    }
}
