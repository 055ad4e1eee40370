/*
 * A homing projectile that picks a target near the player, steers toward it each frame and drives
 * its Rigidbody along its facing. Update retargets whenever the target is missing or
 * AirstrikeSpawner reports it dead, then ramps speed and rotates toward it. FixedUpdate then turns
 * that rotation into velocity. When no target can be found, it self-destructs and resets its
 * motion and speed so the object can be reused.
 */
using UnityEngine;
using DG.Tweening;

public class HomingAirstrike : Projectile
{
	public Rigidbody Rigidbody { get; protected set; }

	public Ease EaseType;
	public float Speed;
	public float Acceleration;
	

	public float RotationSpeed;

	public Transform Newtarget;
	Health targetHealth;
	float startSpeed;
	Quaternion targetRotation;

	Transform player;

	protected override void Awake()
	{
		base.Awake();
		Rigidbody = GetComponent<Rigidbody>();
		player = EventManager.RequestPlayer();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Recorded on each enable so the speed ramp and the reset in SelfDestruct have the base
		// speed to work from.
		startSpeed = Speed;
	}

	public override void SetProjectile(Transform _target, Vector3 targetPos, float dam, bool useDamageRadius, System.Action<Vector3> onHitCallback = null)
	{
		Newtarget = _target;
		base.SetProjectile(_target, targetPos, dam, useDamageRadius, onHitCallback);

		transform.LookAt(targetPos);
	}

	void FixedUpdate()
	{
		if (Newtarget != null)
		{
			Rigidbody.velocity = transform.forward * Speed;
		}
	}

	void Update()
	{
		if (Newtarget == null) {
			GetBestTarget ();
		} else if (AirstrikeSpawner.TargetDead (Newtarget)) {
			GetBestTarget ();
		}
		

		if (Newtarget != null)
		{

			// Speed climbs toward twice the base at 10 units per second, so a base of 15 reaches
			// 30 after 1.5 seconds.
			if (startSpeed * 2 != Speed) {
				Speed = Mathf.MoveTowards (Speed, startSpeed * 2, Time.deltaTime * 10);
			}


			//Get direction
			Vector3 direction = Newtarget.position - transform.position;

			targetRotation = Quaternion.LookRotation(direction);
			//Rotate
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationSpeed);
		} else {
			SelfDestruct ();
		}
	}

	void SetTarget(Transform currentTarget)
	{
		Newtarget = currentTarget;
	}

	protected void GetBestTarget()
	{
		// Tries AirstrikeSpawner with the player and 50 first, then EventManager's target request,
		// then its best visible target; each later step runs only while Newtarget is still null.
		Newtarget = AirstrikeSpawner.FindClosedTarget(player, 50.0F);

		if (Newtarget == null) {
			EventManager.RequestTarget(SetTarget);
		}

		if (Newtarget == null) {
			EventManager.RequestBestVisibleTarget((value) => {
				Newtarget = value;
			});
		}
	}

	protected override void SelfDestruct()
	{
		Newtarget = null;
		Rigidbody.velocity = Vector3.zero;
		Rigidbody.angularVelocity = Vector3.zero;
		targetRotation = Quaternion.identity;
		Speed = startSpeed;

		base.SelfDestruct();
	}
}
