using UnityEngine;

public class GroundFireable : Fireable
{
    protected override void Start()
    {
        base.Start();
        // Builds a child trigger sphere sized to this turret's range so targets entering it call
        // AutomaticFireOnTarget; range is read once here, so later changes to it do not resize the
        // sphere.
        GameObject enemyDetection = new GameObject();
        enemyDetection.transform.parent = transform;
        enemyDetection.transform.localPosition = Vector3.zero;
        enemyDetection.transform.localEulerAngles = Vector3.zero;
        enemyDetection.layer = LayerMask.NameToLayer("PlayerTriggers");
        enemyDetection.name = "EnemyDetection" + SlotType;
        var collider = enemyDetection.AddComponent<SphereCollider>();
        collider.radius = range;
        collider.isTrigger = true;
        var enemyDetectionComponent = enemyDetection.AddComponent<EnemyDetection>();
        enemyDetectionComponent.FireOnEnemy.AddListener(AutomaticFireOnTarget);
    }

    /// <summary>
    /// Looks the detector up as a child, active or not, so it must still be parented here when this
    /// component is enabled or disabled; before Start there is none yet.
    /// </summary>
    void OnEnable()
    {
        EnemyDetection detection = GetComponentInChildren<EnemyDetection>(true);
        if (detection != null) detection.FireOnEnemy.AddListener(AutomaticFireOnTarget);
    }

    void OnDisable()
    {
        EnemyDetection detection = GetComponentInChildren<EnemyDetection>(true);
        if (detection != null) detection.FireOnEnemy.RemoveListener(AutomaticFireOnTarget);
    }

    void AutomaticFireOnTarget(Transform target)
    {
        // A detected transform can be destroyed before the callback runs, so a null target fires
        // nothing.
        if (target != null)
        {
            OnFireCommand(target.position, target, false);
        }
    }
}
