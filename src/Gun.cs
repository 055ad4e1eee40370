/*
 * Turns a turret about its local Y axis toward a wanted yaw and decides whether it may fire. Call
 * SetRotationLimit first: it records the rest yaw and the allowed arc. Rotate then turns a world
 * yaw into a local target and clamps it to that arc. Update turns toward the target, or back to
 * rest when the target lies outside the arc. CanAttack combines that arc check with a fire-rate
 * timer, and Fire shows the muzzle flashes.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public GameObject Barrel;

    public Transform[] FirePositions;

    public ParticleSystem[] MuzzleFlashes;

    public bool DoDebug;

    Vector2 RotationLimit;
    float startY;
    float desiredY;
    /// <summary>
    /// Negative infinity lets the first CanAttack pass the rate check whatever the fire rate is.
    /// </summary>
    float lastAttackTime = float.NegativeInfinity;

    Transform parent;

    /// <summary>
    /// True when the allowed arc wraps through 0/360, so that the lower bound is numerically above
    /// the upper one.
    /// </summary>
    bool inverted = true;

    bool canAttackAngle = true;
    void Start()
    {
        desiredY = transform.localEulerAngles.y;
        parent = transform.parent;
    }
    public void Fire()
    {
        // Cancelling the pending hide restarts the 4.5 s window, so a flash from an earlier shot
        // cannot switch off the new one early.
        CancelInvoke("DisableFX");
        for (int i = 0; i < MuzzleFlashes.Length; i++)
        {
            MuzzleFlashes[i].gameObject.SetActive(true);
            MuzzleFlashes[i].Play();
        }
        Invoke("DisableFX", 4.5f);
    }
    void Update()
    {
        if (desiredY != transform.localEulerAngles.y)
        {
            float yangle = 0f;
            // When Rotate found the target outside the arc, the gun swings back to startY at half
            // the normal turn speed.
            if (canAttackAngle)
            {
                yangle = Mathf.MoveTowardsAngle(transform.localEulerAngles.y, desiredY, 300f * Time.deltaTime);
            }
            else
            {
                yangle = Mathf.MoveTowardsAngle(transform.localEulerAngles.y, startY, 150f * Time.deltaTime);
            }

            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, yangle, transform.localEulerAngles.z);
        }
    }
    void DisableFX()
    {
        for (int i = 0; i < MuzzleFlashes.Length; i++)
        {
            MuzzleFlashes[i].gameObject.SetActive(false);
        }
    }
    public bool CanAttack(float fireRate)
    {
        // Strict rate test: a shot at 10.0 with fireRate 2 allows the next one only after 12.0.
        // The time is recorded only when the attack is allowed.
        bool attack = canAttackAngle && lastAttackTime + fireRate < Time.time;

        if (DoDebug)
        {
            Debug.Log("===== Name is: " + gameObject.name + " ========");
            Debug.Log("Can attack angle is: " + canAttackAngle);
            Debug.Log("fire time is: " + (lastAttackTime + fireRate < Time.time));
            Debug.Log(RotationLimit);
            Debug.Log(desiredY);
        }

        if (attack)
            lastAttackTime = Time.time;

        return attack;
    }

    public void SetRotationLimit(Vector2 limit)
    {
        startY = transform.localEulerAngles.y;

        // A negative lower bound is moved up by 360; for example limit (-60, 60) at 0 gives
        // (300, 60), which is inverted.
        float xValue = startY + limit.x < 0f ? 360f + startY + limit.x : startY + limit.x;

        RotationLimit = new Vector2(xValue , startY + limit.y);

        // Example: limit (-60, 60) at startY 0 gives (300, 60), so inverted is true. Limit (30,
        // 150) gives (30, 150), so it is false.
        inverted = RotationLimit.x > RotationLimit.y;

        if (DoDebug)
        {
            Debug.Log("Set Rotation limit on: " + gameObject.name);
            Debug.Log("Approximately 0 is: " + Mathf.Approximately(0, startY));
            Debug.Log("Start Y is: " + startY);
            Debug.Log("X limit is: " + xValue);
            Debug.Log("Rotation limit is: " + RotationLimit);
        }
    }

    public void Rotate(float angle)
    {
        // Rotate can run before Start has cached the parent.
        if (parent == null)
        {
            parent = transform.parent;
        }
        // The local yaw is the world angle minus the parent's yaw, shifted into (0, 360]. For
        // example, angle 30 with parent 90 gives -60, which becomes 300.
        float difference = angle - parent.eulerAngles.y;

        if (difference <= 0)
        {
            difference += 360;
        }

        // Wrapped arc (300, 60): 320 is above 300 and clamps within [300, 360]. 100 is not, so it
        // clamps to [0, 60] and becomes 60.
        if (inverted)
        {
            if (difference > RotationLimit.x)
            {
                desiredY = Mathf.Clamp(difference, RotationLimit.x, 360);
                // The checks are strict, so a target clamped onto a bound (or at 0/360) blocks
                // attacks, and Update then returns the gun to startY.
                canAttackAngle = desiredY > RotationLimit.x && desiredY < 360;

            }
            else
            {
                desiredY = Mathf.Clamp(difference, 0, RotationLimit.y);
                canAttackAngle = desiredY > 0 && desiredY < RotationLimit.y;
            }

            if (DoDebug)
            {
                Debug.Log(angle);
            }
        }
        else
        {
            // Plain arc (30, 150): a difference of 200 clamps to 150, which is a bound, so
            // canAttackAngle becomes false.
            desiredY = Mathf.Clamp(difference, RotationLimit.x, RotationLimit.y);
            canAttackAngle = desiredY > RotationLimit.x && desiredY < RotationLimit.y;

            if (DoDebug)
            {
                Debug.Log(angle);
            }

        }
    }
}
