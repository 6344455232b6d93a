/*
 * Static quaternion helpers: they convert between angular velocity and the quaternion time
 * derivative, integrate a rotation by one step, and smooth a rotation toward a target.
 * IntegrateRotation and SmoothDamp both step the four components linearly and then renormalize, so
 * their results are unit quaternions.
 */
using UnityEngine;

public class QuaternionUtil
{
    public static Quaternion AngVelToDeriv (Quaternion Current, Vector3 AngVel)
    {
        var Spin = new Quaternion( AngVel.x, AngVel.y, AngVel.z, 0 );
        var Result = Spin * Current;
        // This computes dq/dt = 0.5 * ω * q, with ω held as a pure quaternion whose w is zero.
        return new Quaternion( 0.5f * Result.x, 0.5f * Result.y, 0.5f * Result.z, 0.5f * Result.w );
    }

    public static Vector3 DerivToAngVel (Quaternion Current, Quaternion Deriv)
    {
        var Result = Deriv * Quaternion.Inverse(Current);
        // This undoes AngVelToDeriv: multiplying by the inverse of Current leaves 0.5 * ω, which
        // is doubled back, and w is dropped.
        return new Vector3( 2.0f * Result.x, 2.0f * Result.y, 2.0f * Result.z );
    }

    public static Quaternion IntegrateRotation(Quaternion Rotation, Vector3 AngularVelocity, float DeltaTime)
    {
        var Deriv = AngVelToDeriv(Rotation, AngularVelocity);
        var Pred = new Vector4(
            Rotation.x + Deriv.x * DeltaTime, 
            Rotation.y + Deriv.y * DeltaTime, 
            Rotation.z + Deriv.z * DeltaTime, 
            Rotation.w + Deriv.w * DeltaTime).normalized;

        return new Quaternion( Pred.x, Pred.y, Pred.z, Pred.w );                    
    }

    public static Quaternion SmoothDamp(Quaternion rot, Quaternion target, ref Quaternion deriv, float time) 
    {
        // account for double-cover
        var Dot = Quaternion.Dot(rot, target);
        // q and -q are the same rotation, so moving target onto rot's hemisphere makes the damping
        // take the short way round.
        var Multi = Dot > 0f ? 1f : -1f;
        target.x *= Multi;
        target.y *= Multi;
        target.z *= Multi;
        target.w *= Multi;
        // smooth damp (nlerp approx)
        var Result = new Vector4(
            Mathf.SmoothDamp(rot.x, target.x, ref deriv.x, time),
            Mathf.SmoothDamp(rot.y, target.y, ref deriv.y, time),
            Mathf.SmoothDamp(rot.z, target.z, ref deriv.z, time),
            Mathf.SmoothDamp(rot.w, target.w, ref deriv.w, time)).normalized;

        // ensure deriv is tangent
        float ts = (1.0f / Time.deltaTime);
        // The step actually taken after normalizing, divided by Time.deltaTime, becomes the new
        // deriv, so the next call continues from this result.
        deriv.x = (Result.x - rot.x) * ts;
        deriv.y = (Result.y - rot.y) * ts;
        deriv.z = (Result.z - rot.z) * ts;
        deriv.w = (Result.w - rot.w) * ts;
        return new Quaternion(Result.x, Result.y, Result.z, Result.w);
    }
}
