using System;
using UnityEngine;

/// <summary>
/// Sits beside a ship's Rigidbody and passes on the collisions that one of the listened colliders
/// (parts of the ship) takes, with the contact point.
/// </summary>
public class CollisionListener : MonoBehaviour
{
    public event Action<Collision, Vector3> OnCollisionEnterEvent;

    Collider[] listenedColliders = new Collider[0];

    public void SetListenedColliders(Collider[] colliders)
    {
        listenedColliders = colliders;
    }

    void OnCollisionEnter(Collision collision)
    {
        ContactPoint contact = collision.contacts[0];
        if (OnCollisionEnterEvent != null && Array.IndexOf(listenedColliders, contact.thisCollider) >= 0)
            OnCollisionEnterEvent(collision, contact.point);
    }
}
