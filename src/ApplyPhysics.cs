/*
 * Switches the attached Rigidbody between a simulated state with gravity and a kinematic one
 * without it, and keeps the collision detection mode it had at Awake so EnablePhysics can put it
 * back.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ApplyPhysics : MonoBehaviour
{
    private Rigidbody rigidBody;
    private CollisionDetectionMode originalMode;

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        originalMode = rigidBody.collisionDetectionMode;
    }

    public void EnablePhysics()
    {
        rigidBody.collisionDetectionMode = originalMode;
        rigidBody.useGravity = true;
        rigidBody.isKinematic = false;
    }

    public void DisablePhysics()
    {
        // DisablePhysics forces Discrete, so the mode captured in Awake is the only record of the
        // setting to restore.
        rigidBody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        rigidBody.useGravity = false;
        rigidBody.isKinematic = true;
    }
}
