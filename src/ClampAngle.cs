/*
 * In the editor, draws a 100-unit gizmo line toward the target, with the direction's x held within
 * 0.3 of forward.x and its z no lower than forward.z minus 0.3.
 */
using UnityEngine;

public class ClampAngle : MonoBehaviour {

	public Transform target;

	private void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, transform.position + DoClampAngle(transform.forward, (target.position - transform.position).normalized, 10f) * 100);
	}

	Vector3 DoClampAngle(Vector3 forward, Vector3 v3, float snapAngle)
	{
		Debug.Log(forward);
		Debug.Log(v3);

		v3.x = Mathf.Clamp(v3.x, forward.x - 0.3f, forward.x + 0.3f);
		v3.z = Mathf.Max(v3.z, (forward.z - 0.3f));
		//Return the new clamped vector
		return v3;

	}
}
