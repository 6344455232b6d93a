/*
 * Lets a repair player carry objects using Rewired input. Pressing Interact grabs a HoldController
 * on pickupMask within interactDistance, and each frame the held object is dragged toward the
 * player. Releasing Interact tries to attach the object and then lets go. The grip also breaks if
 * the object lags more than twice interactDistance behind.
 */
using UnityEngine;

public class RepairInteract : MonoBehaviour
{
    [SerializeField] private float interactDistance;
    [SerializeField] private LayerMask pickupMask;
    
    private HoldController holding;

    Rewired.Player playerInput;

    void Start()
    {
        playerInput = Rewired.ReInput.players.GetPlayer(GetComponent<RepairMovement>().rewiredPlayerId);
    }

    private void PickupObject()
    {
        if(holding) {
            return;
        }
        Collider2D curr = Physics2D.OverlapCircle(transform.position, interactDistance, pickupMask);

        if(curr) {
            holding = curr.GetComponent<HoldController>();
            // Objects that refuse pickup, such as an attached rope end, leave the hands empty.
            if(!holding.CanPickup()) {
                holding = null;
                return;
            }
            holding.Pickup(this);
        }
    }

    private void DropObject() {
        if(holding == null) {
            return;
        }
        holding.TryAttach();
        holding.Drop();
        holding = null;
    }

    public void ForceDrop() {
        if(holding == null) {
            return;
        }
        // Unlike DropObject, this releases the object without trying to attach it.
        holding.Drop();
        holding = null;
    }
    // Update is called once per frame
    void Update()
    {
        if(holding != null) UpdateHolding();

        if(playerInput.GetButtonDown("Interact"))
        {
            PickupObject();
        }
        if(playerInput.GetButtonUp("Interact")) {
            DropObject();
        }
    }

    void UpdateHolding() {
        // With interactDistance 1, the object is dropped once it is more than 2 units away.
        if(Vector2.Distance(transform.position, holding.transform.position) > interactDistance * 2) {
            DropObject();
            return;
        }
        holding.Move(transform.position);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, interactDistance);
    }
}
