/*
 * Fires a special weapon when EventManager reports a use of its own SpecialType. Torpedo sends
 * three shots 750 units ahead along the camera's flattened forward, spread 50 units to each side.
 * Missile fires at its own position. Damage is 100 on enable until InitializeSpecial derives it
 * from the main gun. CanAttack always allows, so the per-gun angle and rate checks are skipped.
 */
using UnityEngine;
using WelbeVel;

public class SpecialFireable : Fireable
{


    [Header("Special Power variables")]
    public SpecialType SpecialPowerType;

    void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;

        // Runs on every enable, so re-enabling puts damage back to 100 after InitializeSpecial.
        damage = 100;
    }

    void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
    }

    void EventManager_OnSpecialUsed(SpecialType type, int amount)
    {
        if (type == SpecialPowerType)
        {
            FireSpecial();
        }
    }

    public void InitializeSpecial(float mainDamage)
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                // For example, a main damage of 40 gives torpedoes 60. Only Torpedo calls
                // OnMyGunUpdated.
                damage = mainDamage * 1.5f;
                OnMyGunUpdated();
                break;
            case SpecialType.Missile:
                damage = mainDamage * 1f;
                break;
            default:
                break;
        }

    }

    void FireSpecial()
    {
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                {
                    Transform camTransform = Camera.main.transform;
                    Vector3 camForward = Camera.main.transform.forward;
                    // The forward vector is flattened but not normalised, so a pitched camera
                    // shortens the range: forward (0, -0.6, 0.8) puts the shot 600 units ahead.
                    OnFireCommand(transform.position + (new Vector3(camForward.x, 0, camForward.z) * 750 + (camTransform.right * 50f)), null, true);
                    OnFireCommand(transform.position + (new Vector3(camForward.x, 0, camForward.z) * 750f), null, true);
                    OnFireCommand(transform.position + (new Vector3(camForward.x, 0, camForward.z) * 750) - (camTransform.right * 50f), null, true);
                }
                break;
            case SpecialType.Missile:
                OnFireCommand(transform.position, null, false);
                break;
            default:
                break;
        }
    }

    protected override GameObject SpawnProjectile()
    {
        var proj = EventManager.RequestSpawnProjectile(shell);
        SetLayer(proj);
        return proj;

    }

    protected override void SetLayer(GameObject go)
    {
        // Missiles go onto the "EnemyDetection" layer. Every other type, including unlisted ones,
        // uses "SpecialPower".
        string layerName = "SpecialPower";
        switch (SpecialPowerType)
        {
            case SpecialType.Torpedo:
                layerName = "SpecialPower";
                break;
            case SpecialType.Airstrike:
                layerName = "SpecialPower";
                break;
            case SpecialType.Missile:
                layerName = "EnemyDetection";
                break;
            default:
                break;
        }
        WelbeVel.Utility.UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer(layerName));
    }

    protected override bool CanAttack(Gun gun)
    {
        return true;
    }
}
