/*
 * Base projectile. Each enable schedules a timed SelfDestruct; SetProjectile stores the damage,
 * the owner and the hit callback. A collision resolves the hit and then despawns the object.
 * SolveHit looks for a Health on the hit object, then its root, then its parents. With one found,
 * it applies direct and optional radial damage and plays the hit effects; with none, it plays the
 * destroy effects. The subclasses shown override movement, SetProjectile and SelfDestruct and call
 * the base versions.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	[Header("Projectile")]
	public ProjectileType type;

	protected float damage;

	[Header("FX")]
	public GameObject HitFX;
	public GameObject DestroyFX;

	[Header("Audio")]
	public AudioClip HitClip;
	public AudioClip DestroyClip;

	protected Transform _transform;

	protected Vector3 right;
	protected Vector3 zero;

	protected Transform shipOrigin;
	protected bool FiredByPlayer;
	protected GameObject _firedByGameObject;
	protected System.Action<Vector3> onHitEnemyCallback;

	protected Vector3 inertia = Vector3.zero;

	public float selfDestructTime = 10.0f;

	[Header("Damage Radius")]
	public bool UseDamageRadius = true;
	public float DamageRadius = 5.0f;

	protected virtual void Awake()
	{

	}

	protected virtual void OnEnable()
	{
		// The timer makes a projectile that never collides still despawn; SelfDestruct cancels it
		// so a reused object does not receive a stale call.
		Invoke("SelfDestruct", selfDestructTime);

		right = Vector3.right;
		zero = Vector3.zero;
		// PlayFX and SelfDestruct use this cached transform, so they rely on OnEnable having run
		// first.
		_transform = transform;
	}

	public virtual void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, System.Action<Vector3> callback = null)
	{
		damage = dam;
		// Credit goes to the root of the firing transform, which is later stored as lastAttacker
		// on anything hit directly.
		shipOrigin = start.root;
		UseDamageRadius = useDamageRadius;
		onHitEnemyCallback = callback;
	}


	protected virtual void OnCollisionEnter(Collision collision)
    {

        SolveHit(collision);
		
		SelfDestruct();

    }


	protected virtual bool SolveHit(Collision collision)
	{
		Health healthHitObj = collision.gameObject.GetComponent<Health>();
		if (healthHitObj == null)
		{
			healthHitObj = collision.transform.root.GetComponent<Health>();
		}

		if (healthHitObj == null)
		{
			healthHitObj = collision.transform.GetComponentInParent<Health>();
		}

		if (healthHitObj != null)
		{
			HealthDoDamage(collision, healthHitObj);

			if (HitFX != null)
			{
				PlayFX(HitFX);
			}

			if (HitClip != null)
			{
				GameSounds.Instance.PlayHitFX(HitClip);
			}

			if (UseDamageRadius)
			{
				RadialDamage(healthHitObj);
			}

			return true;
		}
		else
		{
			if (DestroyFX != null)
			{
				PlayFX(DestroyFX);
			}

			if (DestroyClip != null)
			{
				GameSounds.Instance.PlayDestroyFX(DestroyClip);
			}

			return false;
		}
	}

	protected void RadialDamage(Health healthHitObj)
	{
		// Every layer around the hit is searched; trigger colliders (range spheres) do not count.
		Collider[] cols = Physics.OverlapSphere(transform.position, DamageRadius);

		var healthsDamaged = new System.Collections.Generic.List<Health>();

		// Seeding the list with the direct hit keeps that target from taking radial damage as
		// well. The Contains check stops a Health with several colliders from being hit more than
		// once.
		healthsDamaged.Add(healthHitObj);

		foreach(Collider c in cols)
		{
			Health h = c.transform.GetComponentInParent<Health>();

			if(h == null || c.isTrigger || healthsDamaged.Contains(h))
			{
				continue;
			}

			// Nearby targets take the full damage value, with no falloff over distance.
			h.TakeDamage(damage, type);
			healthsDamaged.Add(h);
		}
	}

	public void HealthDoDamage(Collision collision, Health health)
	{
		health.TakeDamage(damage, type);

		health.lastAttacker = shipOrigin;

		if(onHitEnemyCallback != null)
		{
			// The callback receives the first contact point of the collision.
			onHitEnemyCallback(collision.contacts[0].point);
		}
	}

	protected virtual void PlayFX(GameObject fx)
	{
		GameObject spawned = EventManager.RequestSpawnProjectile(fx);
		spawned.transform.position = _transform.position;
		spawned.transform.rotation = fx.transform.rotation;
	}

	protected virtual void SelfDestruct()
	{
		CancelInvoke("SelfDestruct");

		EventManager.DespawnProjectile(_transform.gameObject);
	}

	public void DoSelfDestruct()
	{
		SelfDestruct();
	}
}
