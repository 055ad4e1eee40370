using UnityEngine;
using UnityEngine.UI;

public class ObjectRotator : MonoBehaviour
{
	public Transform target;
	public Vector3 speed;

	Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}
	

	// Update is called once per frame
	void Update () 
	{
		if (target != null)
		{
			// Turns this object, not target, by speed degrees each frame. target only switches the
			// rotation on.
			myTransform.Rotate(speed);
		}
	}
}
