/*
 * Gives the reaper a scythe attack. When the cooldown timer has run out and Scythe is pressed, it
 * restarts the timer, plays the attack animation and affects everything within scytheAttackRange.
 * Players are pushed away, switches are forced, seated bolts are spun, loose bolts are knocked
 * away, and every rope is tested for a hit.
 */
using UnityEngine;

[RequireComponent(typeof(ReaperMovement))]
public class ReaperInteraction : MonoBehaviour
{
    [SerializeField] private float scytheAttackRange = 1.0f;
    [SerializeField] private float scytheForce = 10.0f;
    [SerializeField] private float scytheCooldown = 0.5f;
    [SerializeField] private float scytheBoltHit = 4000;
    ReaperMovement mov;
    Rewired.Player playerInput;
    private Timer scytheCdTimer;
    private Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        scytheCdTimer = new Timer(scytheCooldown, false);
        // The Rewired player comes from the id on a ReaperConts on this same object.
        playerInput = Rewired.ReInput.players.GetPlayer(GetComponent<ReaperConts>().rewiredPlayerId);
        mov = GetComponent<ReaperMovement>();
        anim = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        scytheCdTimer.DoUpdate();

        if(scytheCdTimer.IsDone() && playerInput.GetButtonDown("Scythe")) {
            SwingScythe();
        }
    }

    void SwingScythe() {
        scytheCdTimer.Reset();
        anim.SetTrigger("attack");

        foreach(Collider2D col in Physics2D.OverlapCircleAll(transform.position, scytheAttackRange)) {
            if(col.CompareTag("Player")) {
                // The direction runs from the reaper to the target and is normalized, so the push
                // is scytheForce at any distance.
                col.GetComponent<RepairMovement>().AddForce(
                    (col.transform.position - transform.position).normalized
                    *scytheForce
                );
            }
            if(col.CompareTag("Switch")) {
                col.GetComponentInParent<SwitchController>().ForceSwitch();
            }
            if(col.CompareTag("BoltSlot")) {
                // HitBolt ignores the hit when the slot has no seated bolt.
                col.GetComponent<BoltController>().HitBolt(scytheBoltHit);
            }
            if(col.CompareTag("Bolt")) {
                col.GetComponent<Rigidbody2D>().AddForce(
                    (col.transform.position - transform.position).normalized * scytheForce, 
                    ForceMode2D.Impulse
                );
            }
        }
        // Ropes are tested scene-wide rather than through the overlap; each rope gets the reaper's
        // position and range.
        foreach(RopeController rope in FindObjectsOfType<RopeController>()) {
            rope.TryHitRope(transform.position, scytheAttackRange);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, scytheAttackRange);
    }
}
