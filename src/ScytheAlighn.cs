/*
 * Makes this transform trail pos smoothly in position and rotation each frame, while copying its
 * scale at once. currVec and currAngle hold the velocity state between the damping calls.
 */
using UnityEngine;

public class ScytheAlighn : MonoBehaviour
{
    [SerializeField] private Transform pos;
    [SerializeField] private float dampTime = 0.01f;
    [SerializeField] private float rotDamp = 0.05f;

    private Vector2 currVec;
    private Quaternion currAngle;
    
    void Update()
    {
        transform.position = Vector2.SmoothDamp(transform.position, pos.position, ref currVec, dampTime);
        transform.localScale = pos.localScale;

        transform.rotation = QuaternionUtil.SmoothDamp(transform.rotation, pos.rotation, ref currAngle,
            rotDamp);
    }
}
