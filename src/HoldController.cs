/*
 * Makes an object carryable by a RepairInteract: Move drags its rigidbody toward the holder with
 * smoothing. On release, TryAttach hands the object to a parent RopeController, or else to the
 * nearest free BoltController. Pickup and Drop only record the holder, which ForceDrop uses to
 * make that holder let go.
 */
using UnityEngine;

public class HoldController : MonoBehaviour
{
    [SerializeField] private float dragTime = 0.2f;
    
    private Rigidbody2D rb;
    private RopeController ropeCont;
    private BoltController boltCont;
    private RepairInteract heldBy;
    private Vector2 currVel;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        ropeCont = GetComponentInParent<RopeController>();
        boltCont = GetComponentInParent<BoltController>();
    }

    public void Move(Vector2 pos) {
        // SmoothDamp keeps currVel between calls, so the object trails the holder by roughly
        // dragTime seconds; zeroing the velocity leaves MovePosition as the only motion.
        Vector2 newSmoothedPos = Vector2.SmoothDamp(rb.position, pos, ref currVel, dragTime);
        rb.velocity = Vector2.zero;
        rb.MovePosition(newSmoothedPos);
    }

    public void Pickup(RepairInteract by) => heldBy = by;

    public void Drop() => heldBy = null;
    
    public bool CanPickup() => ropeCont == null || !ropeCont.attached;

    public void TryAttach() {
        if(ropeCont!=null) {
            ropeCont.TryAttach();
            return;
        }
        BoltController conn = GetClosestController();
        if(conn!=null) {
            conn.TryAttach(this);
        }
    }

    public void ForceDrop() {
        if(heldBy) {
            heldBy.ForceDrop();
        }
    }

    public BoltController GetClosestController() {
        BoltController closest = null;
        float shortestDistance = float.MaxValue;
        foreach(BoltController current in FindObjectsOfType<BoltController>()) {
            // Slots already showing a seated bolt are skipped; null is returned when every slot is
            // taken or none exist.
            if(current.isAttached()) {
                continue;
            }
            float dist = Vector2.Distance(transform.position, current.transform.position);
            if(dist < shortestDistance) {
                closest = current;
                shortestDistance = dist;
            }
        }
        return closest;
    }
}
