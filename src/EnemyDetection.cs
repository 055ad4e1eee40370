using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on a trigger collider and reports what comes into it; the layer it is on decides what it
/// can see.
/// </summary>
public class EnemyDetection : MonoBehaviour
{
    [System.Serializable]
    public class TransformEvent : UnityEvent<Transform> { }

    public TransformEvent FireOnEnemy = new TransformEvent();

    void OnTriggerEnter(Collider other)
    {
        FireOnEnemy.Invoke(other.transform);
    }
}
