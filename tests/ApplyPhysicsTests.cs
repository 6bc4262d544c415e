/*
 * Checks that disabling ApplyPhysics makes the body Discrete, kinematic and free of gravity, and
 * that enabling it restores ContinuousDynamic, gravity and a non-kinematic body.
 */
using UnityEngine;
using Xunit;

public class ApplyPhysicsTests : SceneTest
{
    [Fact]
    public void EnablingRestoresTheCollisionModeReadInAwake()
    {
        var body = Engine.Spawn<Rigidbody>("Book", ("collisionDetectionMode", CollisionDetectionMode.ContinuousDynamic));
        var physics = body.gameObject.AddComponent<ApplyPhysics>();

        physics.DisablePhysics();
        Assert.Equal((CollisionDetectionMode.Discrete, false, true), (body.collisionDetectionMode, body.useGravity, body.isKinematic));

        physics.EnablePhysics();
        Assert.Equal((CollisionDetectionMode.ContinuousDynamic, true, false), (body.collisionDetectionMode, body.useGravity, body.isKinematic));
    }
}
