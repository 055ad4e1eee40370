/*
 * A missile that flies a scripted two-stage launch with DOTween and then homes on an enemy.
 * SetProjectile starts a one-second linear move up and to the right, and WaterComplete chains a
 * second 1.2-second move. AirComplete then makes sure a target exists and sets airComplete, which
 * unlocks steering in Update. FixedUpdate pushes the Rigidbody along its facing whenever a target
 * is set. SelfDestruct kills the tween and resets speed and motion before despawning.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;

public class HomingProjectile : Projectile
{
	Tween tween;

	public Rigidbody Rigidbody { get; protected set; }

	public Ease EaseType;
	public float Speed;
	public float Acceleration;
	

	public float RotationSpeed;

	Transform target;
	Health targetHealth;
	float startSpeed;
	Quaternion targetRotation;
	bool airComplete;

	protected override void Awake()
	{
		base.Awake();
		Rigidbody = GetComponent<Rigidbody>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		startSpeed = Speed;
	}

	public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, System.Action<Vector3> callback = null)
	{
		base.SetProjectile(start, target, dam, useDamageRadius, callback);
		// Offset of 24 along both right and up from the launch point, so a start at (0,0,0) rises
		// to (24,24,0).
		Vector3 startUpPos = start.position + (Vector3.right + Vector3.up) * 24;

        tween = transform.DOMove(startUpPos, 1F).SetEase(Ease.Linear).OnComplete(WaterComplete);
		transform.LookAt(startUpPos);

		EventManager.RequestTarget(SetTarget);
		airComplete = false;
	}

	void WaterComplete()
	{
        tween = transform.DOMove(transform.position + (Vector3.right + Vector3.up) * 100, 1.2F).SetEase(Ease.Linear).OnComplete(AirComplete);
    }

	void AirComplete()
	{        
		// Asks for a target again in case none was set during launch; only if that still leaves
		// none does FindTarget search the scene.
		if (target == null) 
		{
			EventManager.RequestTarget(SetTarget);

			if (target == null)
			{
				FindTarget();
			}
		}
		
		airComplete = true;
	}

	void FixedUpdate()
	{
		if (target != null)
		{
			Rigidbody.velocity = transform.forward * Speed;
		}
	}

	void Update()
	{
		if (target != null && airComplete)
		{
			if(targetHealth != null && !targetHealth.IsAlive())
			{
				// With a dead target, FindTarget either swaps to another enemy or self-destructs;
				// in the second case target is null and the frame ends here.
				FindTarget();
				if (target == null) return;
			}

			if (startSpeed * 2 != Speed) {
				Speed = Mathf.MoveTowards (Speed, startSpeed * 2, Time.deltaTime * 10);
			}


			//Get direction
			Vector3 direction = target.position - transform.position;

			targetRotation = Quaternion.LookRotation(direction);
			//Rotate
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationSpeed);
		}
	}

	void FindTarget()
	{
		if(target != null)
		{
			Enemy[] enemys = FindObjectsOfType<Enemy>();

			// Takes the first Enemy found that is not the current target, so scene search order
			// decides which one is chosen.
			Enemy otherTarget = enemys.Where(e => e.transform != target).FirstOrDefault();


            if (otherTarget != null)
			{
				SetTarget(otherTarget.transform);
			}
			else 
			{
				SelfDestruct();
			}
		}
		else 
		{
			// With no Enemy in the scene the missile keeps no target.
			Enemy enemy = FindObjectOfType<Enemy>();
			if (enemy != null) SetTarget(enemy.transform);
		}
	}

	void SetTarget(Transform t)
	{
		target = t;
		if(target != null)
		{
			targetHealth = target.GetComponent<Health>();
			//Get direction
			Vector3 direction = t.position - transform.position;

			targetRotation = Quaternion.LookRotation(direction);
		}
	}

	protected override void SelfDestruct()
	{
		target = null;
		Rigidbody.velocity = Vector3.zero;
		Rigidbody.angularVelocity = Vector3.zero;
		targetRotation = Quaternion.identity;
		Speed = startSpeed;

		tween.Kill();

		base.SelfDestruct();
	}
}
