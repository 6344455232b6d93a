/*
 * Models a bolt slot that powers on once its seated bolt is turned through rotateGoal degrees and
 * powers off when the bolt is turned back to zero. A HoldController released within attachDistance
 * is hidden and the slot's own bolt body is shown in its place. Detaching reverses this and flings
 * the loose bolt. FixedUpdate adds the seated body's spin to currentRotation and clamps the total
 * to 0..rotateGoal. Spinning the bolt backwards past zero faster than breakThresholdVelocity
 * knocks it out.
 */
using UnityEngine;

public class BoltController : ToggleBase
{
    [SerializeField] private float attachDistance = 0.5f;
    [SerializeField] private float rotateGoal = 1800f;
    [SerializeField] private float breakThresholdVelocity = 2000f;
    [SerializeField] private float deattachForce = 30.0f;
    [SerializeField] HoldController bolt;
    [SerializeField] Rigidbody2D attachedBolt;
    
    float currentRotation = 0.0f;
    float lastDoneRotation;

    public bool isAttached() 
        => attachedBolt.gameObject.activeInHierarchy;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Debug.Log(Mathf.Abs(attachedBolt.angularVelocity));
        if(isAttached()) {
            // Exact float comparison works here because the clamp below sets currentRotation to
            // exactly 0 or rotateGoal; any further spin past that stop is cancelled and the body
            // is snapped back to the rotation saved there.
            if(currentRotation == 0.0f && attachedBolt.angularVelocity * Time.fixedDeltaTime < 0.0f) 
            {
                if(Mathf.Abs(attachedBolt.angularVelocity)>breakThresholdVelocity) {
                    DeatachBolt();
                }
                attachedBolt.angularVelocity = 0;
                PowerOff();
                attachedBolt.rotation = lastDoneRotation;
            }
            else if(currentRotation == rotateGoal && attachedBolt.angularVelocity*Time.fixedDeltaTime > 0.0f) {
                attachedBolt.angularVelocity = 0;
                attachedBolt.rotation = lastDoneRotation;
                PowerOn();
            }
            else {
                // Rigidbody2D angular velocity is in degrees per second, so the default rotateGoal
                // of 1800 is five full turns; for example, 600 deg/s over a 0.02 s step adds 12.
                currentRotation += attachedBolt.angularVelocity * Time.fixedDeltaTime;
                if(currentRotation < 0.0f || currentRotation > rotateGoal) {
                    Debug.Log(currentRotation);
                    if(currentRotation < 0.0f && Mathf.Abs(attachedBolt.angularVelocity)>breakThresholdVelocity) {
                        DeatachBolt();
                    }

                    currentRotation = Mathf.Clamp(currentRotation, 0.0f, rotateGoal);
                    attachedBolt.angularVelocity = 0.0f;
                    lastDoneRotation = attachedBolt.rotation;
                }
            }
        }
    }

    public void TryAttach(HoldController what) {
        bolt = what;
        if(Vector2.Distance(bolt.transform.position, transform.position) < attachDistance) {
            AttachBolt();
        }
    }

    void DeatachBolt() {
        attachedBolt.gameObject.SetActive(false);

        // The loose bolt reappears where the seated one was, with the same rotation.
        bolt.transform.position = attachedBolt.transform.position;
        bolt.transform.rotation = attachedBolt.transform.rotation;
        bolt.gameObject.SetActive(true);
        Vector2 randomDirection = Random.insideUnitCircle;
        // The y component is made positive so the bolt is always flung upwards.
        randomDirection.y = Mathf.Abs(randomDirection.y);
        bolt.GetComponent<Rigidbody2D>().AddForce(
            deattachForce*
            randomDirection,
            ForceMode2D.Impulse
        );
        
        PowerOff();
    }

    void AttachBolt() {
        attachedBolt.gameObject.SetActive(true);
        bolt.gameObject.SetActive(false);
    }

    public void HitBolt(float hitStrength) {
        if(!isAttached()) {
            return;
        }
        // A hit spins the bolt negatively, toward the zero stop; the ReaperInteraction default of
        // 4000 can on its own exceed the breakThresholdVelocity of 2000.
        attachedBolt.angularVelocity -= hitStrength;
    }

    public override void ForceDisconnect() 
        => DeatachBolt();
}
