/*
 * Aims and previews the player's mortar special weapon. The mortar becomes active when it is
 * chosen through the ammo-type or special-weapon events. A touch on the battle map then picks a
 * target point, or locks onto an Enemy-tagged ship that is followed each frame. While active,
 * Update moves the fire-zone marker and, when the target or the ship's horizontal position
 * changes, rebuilds a ballistic arc of waypoints into the first gun's LineRenderer. The arc is
 * green when a launch angle exists and red otherwise, and ammo-used events keep a local count.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.Utility;

public class SpecialFireableMortar : Fireable
{
    private bool IsActive;
    private int curAmmo;
    [Header("Amount of Waypoints")]
    public int ArcWaypointsAmountMinimal = 10;
    [Header("Mortar Values")]
    public float Velocity = 35;
    public float Angle;
    public float Gravity;
    public float RadianAngle;
    public float TimeOfFlight;
    public AnimationCurve Curve;
    [Header("Target Position")]
    public Vector3 target;
    public Vector3 targetLocal;
    [Header("Waypoints Position")]
    public Vector3[] ArcArray;

    [Header("Targeting Objects")]
    public GameObject MortarFireZone;
    public Renderer FireZoneRenderer;

    private AnimationCurveDatabase CurveDatabase;
    private LineRenderer lr;
    private TouchPanel touch;
    private Gun SpecialCannonGun;

    private Vector3 startPos;
    private Vector3 lastPostion;
    private Vector3 lastShipPosition;

    private GameObject SpecialCannon;

    //Targeted Ship
    private bool hasShipTarget;
    private Transform targetedShip;

    private float maxDistance;

    private bool canReachLocation;
    private bool useableAngle;

    protected override void Start()
    {
        // The projectile type is set before base.Start. Guns must already hold a gun: its
        // LineRenderer draws the arc and its first fire position is the launch point.
        ProjectileType = ProjectileType.MortarBall;
        curAmmo = EventManager.RequestAmmoAmount(ProjectileType.MortarBall); 
  
        base.Start();
        lastShipPosition = transform.position;
        // Gravity is stored as a positive magnitude for the trajectory formulas.
        Gravity = Mathf.Abs(Physics.gravity.y);
    
        lr = Guns[0].GetComponent<LineRenderer>();
        SpecialCannonGun = Guns[0];
        touch = FindObjectOfType<TouchPanel>();
    }

    private void OnEnable()
    {
        // Each subscription is removed in OnDisable, so a disabled mortar ignores these events.
        EventManager.OnAmmoUsed += EventManager_OnAmmoUsed;
        EventManager.OnUseSpecialWeapon += OnUseSpecialWeapon;
        EventManager.OnTouchInputBattleMap += OnTouchInputBattleMap;
        EventManager.OnFireSpecial += OnFireSpecial;

        EventManager.OnAmmoTypeChanged += OnAmmoTypeChanged;
    }

    private void OnDisable()
    {
        EventManager.OnAmmoUsed -= EventManager_OnAmmoUsed;
        EventManager.OnUseSpecialWeapon -= OnUseSpecialWeapon;
        EventManager.OnTouchInputBattleMap -= OnTouchInputBattleMap;
        EventManager.OnFireSpecial -= OnFireSpecial;

        EventManager.OnAmmoTypeChanged -= OnAmmoTypeChanged;
    }

    public void Update()
    {
        // Without a line renderer on the first gun, nothing is drawn or toggled.
        if (lr == null) return;
        if (IsActive)
        {
            // The arc is only rebuilt when the aim point moves, or when the ship has moved on x or z
            // since the last rebuild.
            if (lastPostion != target || (transform.position.x != lastShipPosition.x || transform.position.z != lastShipPosition.z))
            {
                if (!MortarFireZone.activeSelf)
                    MortarFireZone.SetActive(true);

                if (!lr.enabled)
                    lr.enabled = true;

                AimSpecial();
                DoPath();

                lastPostion = target;
                lastShipPosition = transform.position;
            }

            //Targeted ship algorithm
            if (hasShipTarget)
            {
                // A locked ship is followed at a fixed height of 0.5, and the moved target
                // triggers an arc rebuild on the next frame.
                target = new Vector3(targetedShip.transform.position.x, 0.5f, targetedShip.transform.position.z);
                AimSpecial();
            }
        }
        else
        {
            if (MortarFireZone.activeSelf)
                MortarFireZone.SetActive(false);

            if (lr.enabled)
                lr.enabled = false;
        }
    }

    public void DoPath()
    {
        // startPos is only recorded here. The elevation angle comes from the fire zone's local
        // position and sets useableAngle for the branches below.
        startPos = SpecialCannonGun.FirePositions[0].transform.localPosition;
        RadianAngle = ElevationAngle(MortarFireZone.transform.localPosition);

        //Calculation to check the maximum distance of the cannonball
        maxDistance = Velocity * Velocity * Mathf.Sin(2 * RadianAngle) / Gravity;
        // Range is v²·sin(2θ)/g and flight time is 2v·sinθ/g. With v 35, g 9.81 and θ 45°, that
        // gives a range of about 124.9 and a flight time of about 5.05 s.
        TimeOfFlight = Mathf.Abs(2 * Velocity * Mathf.Sin(RadianAngle) / Gravity);
        
        // Longer shots get more waypoints: 10 plus one for each started 10 units of distance. At
        // 45 units that gives 15, and the array holds 17 with the two end points.
        int ArcWaypointsAmountTotal = ArcWaypointsAmountMinimal + Mathf.CeilToInt(Vector3.Distance(transform.position, target) / 10.0f);
        ArcArray = new Vector3[ArcWaypointsAmountTotal + 2]; // the +2 is cause it starts with the ship position and ends with the target position

        if (useableAngle)
        {
            for (int n = 0; n < (ArcWaypointsAmountTotal + 2); n++)
            {
                //Calculation of the path timeline: the last waypoint lands at the time of flight
                float t = TimeOfFlight / (ArcWaypointsAmountTotal + 1) * n;
                GetArc(t, n, ArcWaypointsAmountTotal + 1);
            }
        }
        else
        {
            // With no usable angle, GetArc is skipped and the colors below turn red.
            canReachLocation = true;
        }

        // canReachLocation is decided inside GetArc; when it is false, the drawn line is emptied.
        if (canReachLocation)
        {
            lr.positionCount = ArcArray.Length;
            lr.SetPositions(ArcArray);
        }
        else
        {
            lr.positionCount = 0;
        }

        if (useableAngle && canReachLocation)
        {
            lr.material.color = Color.green;
            FireZoneRenderer.material.color = Color.green;
        }
        else
        {
            lr.material.color = Color.red;
            FireZoneRenderer.material.color = Color.red;
        }
    }

    public float ElevationAngle(Vector3 newTarget)
    {
        // This is the discriminant v⁴ − g(g·x² + 2y·v²) for horizontal distance x and height y; a
        // positive value means the point can be reached at speed v.
        Angle = Velocity * Velocity * Velocity * Velocity - Gravity * (Gravity * (newTarget.x * newTarget.x) + 2 * newTarget.y * (Velocity * Velocity));
        float angle;
        float ArcAngle = Mathf.Sqrt(Angle);
        if (Angle <= 0)
        {
            angle = 0;
            useableAngle = false;
        }
        else
        {
            // The plus root picks the higher of the two launch angles, a lofted shot: v 35, g
            // 9.81, x 50 and y 0 give about 78°. Afterwards, Angle holds the square root, not the
            // discriminant.
            angle = Mathf.Atan((Velocity * Velocity + ArcAngle) / (Gravity * newTarget.x));
            useableAngle = true;
        }
        Angle = ArcAngle;
        return angle;
    }

    private void GetArc(float t, int index, int maxIndex)
    {
        // Set default value for arc waypoint availability at the first waypoint
        if (index == 0) canReachLocation = true;

        float ProjectileX = Velocity * Mathf.Cos(RadianAngle) * t;
        // The height comes from the trajectory equation, offset by the launch point's world
        // height.
        float ProjectileY = ProjectileX * Mathf.Tan(Mathf.Abs(RadianAngle)) - Gravity * ProjectileX * ProjectileX / (2 * Velocity * Velocity * Mathf.Cos(RadianAngle) * Mathf.Cos(RadianAngle)) + SpecialCannonGun.FirePositions[0].transform.position.y;

        float Clamp = Velocity * Mathf.Cos(RadianAngle);
        float ClampUp = Velocity * Mathf.Sin(RadianAngle) + Gravity * t;
        float Hyp = Mathf.Sqrt(Clamp * Clamp + ClampUp * ClampUp);
        float ShellAngleRad = Mathf.Atan(ClampUp / Clamp);
        float ShellAngleDeg = ShellAngleRad * (180 / Mathf.PI);
        
        float depth;
        Vector3 worldPointUpdate;

        if (targetLocal.x < 0)
        {
            // The arc is mirrored to the ship's left when the target lies at negative local x.
            ProjectileX *= -1f;
        }

        if (index == 0)
        {
            worldPointUpdate = transform.TransformPoint(new Vector3(ProjectileX, ProjectileY));
        }
        else
        {
            // Depth moves linearly toward the target's local z: with targetLocal.z 30 and maxIndex
            // 16, index 8 sits at 15.
            depth = targetLocal.z / maxIndex * index;
            worldPointUpdate = transform.TransformPoint(new Vector3(ProjectileX, ProjectileY, depth));
        }

        // The first point is always stored. A later point is stored only when none of its world
        // coordinates is exactly zero; otherwise the arc is marked unreachable.
        if (index == 0 || (worldPointUpdate.x != 0 && worldPointUpdate.y != 0 && worldPointUpdate.z != 0))
        {
            ArcArray[index] = worldPointUpdate;
        }
        else
        {
            canReachLocation = false;
        }
    }

    private void OnFireSpecial()
    {
      
    }

    private void AimSpecial()
    {
        MortarFireZone.transform.position = target;
        // targetLocal is the target in ship space, which GetArc uses for side and depth.
        targetLocal = transform.InverseTransformPoint(target);
    }
    
    protected override GameObject SpawnProjectile()
    {
        // Shells come from the shared projectile pool and are put on the PlayerFire layer.
        GameObject go = EventManager.RequestSpawnProjectile(shell);
        SetLayer(go);
        return go;
    }

    protected override void SetLayer(GameObject go)
    {
        UtilityFunctions.SetLayerRecursively(go, LayerMask.NameToLayer("PlayerFire"), -1);
    }


    private void OnTouchInputBattleMap(Vector3 pos)
    {
        if (IsActive)
        {
            // The touch position is treated as a screen point and cast from the main camera; a
            // miss leaves both the target and the lock unchanged.
            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;

            //The ship detects through the waves
            if (Physics.Raycast(ray, out hit))
            {
                target = hit.point;

                //Assigns the ship targeted
                if (hit.transform.tag == "Enemy")
                {
                    // Hitting an Enemy-tagged object locks onto it, and hitting anything else
                    // releases any lock.
                    targetedShip = hit.transform;
                    hasShipTarget = true;
                }
                //Clears ship targeted
                else if (hasShipTarget)
                {
                    targetedShip = null;
                    hasShipTarget = false;
                }
            }
        }
    }

    private void EventManager_OnAmmoUsed(ProjectileType type, int amount)
    {
        if (ProjectileType == type)
        {
            // Only usage of this fireable's projectile type counts, and the count never drops
            // below zero.
            curAmmo = Mathf.Max(curAmmo - amount, 0);
        }
    }

    private void OnAmmoTypeChanged(ProjectileType item)
    {
        // This and OnUseSpecialWeapon both set the active state from whether the mortar ball is
        // the chosen type; whichever event fires last wins.
        if (item == ProjectileType.MortarBall)
            IsActive = true;
        else
            IsActive = false;
    }

    /// <summary>
    /// This activates the mortar only when the special weapon used is the mortar.
    /// </summary>
    private void OnUseSpecialWeapon(ProjectileType item)
    {
        IsActive = item == ProjectileType.MortarBall;
    }
}
