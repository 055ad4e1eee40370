/*
 * A shell that despawns once it comes close to its recorded end point, and that loses damage the
 * longer it has flown before a collision.
 */
using UnityEngine;
using System;


public class PathShell : Projectile
{
	Vector3 startpos;

	float startTime;
	float startRotationInertia;

	[HideInInspector]
	public Vector3 EndPostion;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Update()
	{
		DestroyDistance();
	}

	public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, System.Action<Vector3> callback = null)
	{
		base.SetProjectile(start, target, dam, useDamageRadius, callback);

		startpos = start.position;
		EndPostion = target;

		startTime = Time.time;
		startRotationInertia = 20;
	}

	public void DestroyDistance()
	{
		float magnitude = Vector3.SqrMagnitude(transform.position - EndPostion);

		// A squared distance below 35 means the shell is within about 5.9 units of EndPostion.
		if (magnitude < 35)
		{
			Complete();
		}
	}

    protected override void OnCollisionEnter(Collision collision)
	{
        float arc_start = 0.015f;
		float arc_start_max = 0.02f;

		float flightTime = Time.time - startTime;
		flightTime = Mathf.Max(flightTime - arc_start, 0);

		// Removes up to half the damage. Flight time past 0.015 s is divided by the 0.005 s window
		// and clamped, so 0.0175 s cuts 25% and 0.02 s or more cuts 50%.
		damage -= damage * (Mathf.Clamp01(flightTime / (arc_start_max - arc_start)) * 0.5f);

		if (FiredByPlayer)
		{
            EventManager.EnemyHit(collision.transform);            
		}

        base.OnCollisionEnter(collision);
	}

	private void Complete()
	{
		SelfDestruct();
	}
}
