/*
 * Moves this object by mouse-axis input from a Rewired player and adds any pushes queued through
 * AddForce. Each frame, Update scales the mouse axes by movementSpeed and the frame time. It then
 * sums every queued Force, removing each one once it has decayed, and passes the combined vector
 * to MyPhysics.Move. Forces live only in the appliedForces list, so callers only ever add to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

[RequireComponent(typeof(MyPhysics))]
public class RepairMovement : MonoBehaviour
{
    [SerializeField] public int rewiredPlayerId = 2;

    [SerializeField] private float movementSpeed = 50;
    [SerializeField] private float maxSpeed = 50;
    [SerializeField] private float accelTime = 0.05f;

    [Space]
    [Header("Forces")]
    [SerializeField] private float defaultDecay = 5;
    
    private Vector2 moveVelocity;
    private Vector2 otherForcesVelocity = Vector2.zero;
    
    private MyPhysics ctrl;
    private Player playerInput;

    private Vector2 currVel;
    private Vector2 currForceVel;
    private List<Force> appliedForces = new List<Force>();
    private void Start()
    {
        // Input lookup happens once, so changing rewiredPlayerId after Start has no effect.
        playerInput = ReInput.players.GetPlayer(rewiredPlayerId);
        ctrl = GetComponent<MyPhysics>();
        Cursor.lockState = CursorLockMode.Confined;
    }

    void Update()
    {
        Vector2 targetMoveVelocity = new Vector2(playerInput.GetAxis("MouseX"), playerInput.GetAxis("MouseY")) * movementSpeed * Time.deltaTime;
        moveVelocity = Vector2.SmoothDamp(moveVelocity, targetMoveVelocity, ref currVel, accelTime, movementSpeed);
        moveVelocity = targetMoveVelocity;

        Vector2 netOtherForces = Vector2.zero;
        // The loop runs backwards so that RemoveAt(i) does not skip the next entry. A force still
        // adds its value on the frame it is removed.
        for (int i = appliedForces.Count-1; i >= 0; i--)
        {
            appliedForces[i].UpdateForce();
            netOtherForces += appliedForces[i].force;
            
            if (appliedForces[i].ShouldDelete())
                appliedForces.RemoveAt(i);
        }

        // Forces are scaled by frame time here, but the mouse term was already scaled when it was
        // built.
        otherForcesVelocity = netOtherForces * Time.deltaTime;
        
        ctrl.Move(moveVelocity + otherForcesVelocity, false);
    }

    public void AddForce(Vector2 forceToAdd)
    {
        // Every force added here shares defaultDecay as its SmoothDamp smoothing time.
        appliedForces.Add(new Force(forceToAdd, defaultDecay));
    }

    public class Force
    {
        public Vector2 force;
        public float decayTime;
        /// <summary>
        /// This is passed as the ref velocity that SmoothDamp reads and updates each call.
        /// </summary>
        Vector2 currForce;

        public Force(Vector2 force, float decayTime)
        {
            this.force = force;
            currForce = force;
            this.decayTime = decayTime;
        }

        public void UpdateForce()
        {
            force = Vector2.SmoothDamp(force, Vector2.zero, ref currForce, decayTime);
        }

        public bool ShouldDelete()
        {
            // A force is removed once its length drops below 0.1. A force that starts below that
            // is removed after one frame.
            return force.magnitude < 0.1f;
        }
    }
}
