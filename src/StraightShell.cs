/*
 * A shell that flies straight at the point it was aimed at. DOTween eases its speed from
 * CompleteSpeed down to half of that over five seconds.
 */
using UnityEngine;
using DG.Tweening;

public class StraightShell : Projectile
{
	Rigidbody rbody;
	Tween tween;

	public Ease EaseType;
	public float CompleteSpeed = 25;
	float speed;

	Vector3 startpos;

	float startTime;
	float startRotationInertia;

	protected override void Awake()
	{
		base.Awake();
		speed = CompleteSpeed;
		rbody = GetComponent<Rigidbody>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Zeroed on each enable so a reused shell does not keep motion from its last flight.
		rbody.velocity = zero;
		rbody.angularVelocity = zero;
		speed = CompleteSpeed;
	}

	public override void SetProjectile(Transform start, Vector3 target, float dam, bool useDamageRadius, System.Action<Vector3> callback = null)
	{
		base.SetProjectile(start, target, dam, useDamageRadius, callback);

		startpos = start.position;

		if (tween != null)
		{
			tween.Kill();
		}

		_transform.LookAt(target);
		// With CompleteSpeed at 25, speed eases from 25 down to 12.5 over the 5 seconds.
		tween = DOTween.To(
			()=> speed,
			x=> speed = x,
			CompleteSpeed / 2,
			5
			);

		startTime = Time.time;
		startRotationInertia = 20;
	}

    private void Update()
    {
       
    }

    void FixedUpdate()
	{
		rbody.velocity = _transform.forward * speed + inertia;
	}

	private void Complete()
	{
		tween.Kill();
		SelfDestruct();
	}
}
