/*
 * Attaches a rope end into a slot to power a puzzle, and knocks it loose again. TryAttach snaps
 * the end into the slot if it lies within attachDistance. It then turns off the end's 2D physics
 * and calls PowerOn. Deattach re-enables physics, pushes the end away, and calls PowerOff.
 * TryHitRope links attacks to the Rope on the same object.
 */
using UnityEngine;

public class RopeController : ToggleBase
{
    [SerializeField] private Transform ropeEnd;
    [SerializeField] private float deattachForce = 3;

    [SerializeField] public Color slotColor;

    [SerializeField] private Transform ropeSlot;
    [SerializeField] private float attachDistance = 0.2f;
    
    HoldController hold;
    
    public bool attached;

    private void Start()
    {
        hold = GetComponentInChildren<HoldController>();
    }

    public void TryAttach()
    {
        if (Vector2.Distance(ropeEnd.position, ropeSlot.position) < attachDistance)
        {
            attached = true;
            // Physics is turned off so the end stays at the slot instead of falling away.
            ropeEnd.GetComponent<Rigidbody2D>().simulated = false;
            ropeEnd.transform.position = ropeSlot.transform.position;
            PowerOn();
        }
    }

    public void Deattach()
    {
        Rigidbody2D rb = ropeEnd.GetComponent<Rigidbody2D>();
        rb.simulated = true;
        Vector2 force = Random.insideUnitCircle;
        // The vertical part is made non-negative, so the impulse points into the upper
        // half-circle. Its length is below deattachForce.
        force.y = Mathf.Abs(force.y);
        rb.AddForce(deattachForce * force, ForceMode2D.Impulse);
        PowerOff();
        attached = false;
    }

    private void Update()
    {
        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = slotColor;
        Gizmos.DrawSphere(ropeSlot.position, 0.1f);
    }

    public void TryHitRope(Vector2 fromPos, float attackRange)
    {
        if (!attached)
            return;
        
        // A hit counts when any rope point lies within attackRange of fromPos. The child
        // HoldController is also made to drop.
        if (GetComponent<Rope>().IsWithinDistance(fromPos, attackRange))
        {
            Deattach();
            hold.ForceDrop();
        }
    }

    public override void ForceDisconnect()
    {
        Deattach();
    }
}
