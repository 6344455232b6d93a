/*
 * Drives the reaper's platforming from Rewired input each frame: running with smoothed
 * acceleration and variable-height jumps with a short grace period. It also handles weaker air
 * jumps, wall slides, wall jumps and a dash. The velocity is scaled by Time.deltaTime and passed
 * to MyPhysics.Move, whose collision flags from the previous move drive the ground, ceiling and
 * wall checks.
 */
using UnityEngine;

public class ReaperMovement : MonoBehaviour
{
    [SerializeField] private float jumpHeight = 4, minJumpHeight = 3, timeToJumpApex = 0.4f;
    [SerializeField] private float moveSpeed = 5.0f, accelerationAir = 0.2f, accelerationGround = 0.1f;
    [SerializeField] private float unstickTime = 0.1f;
    [SerializeField] private int airJumps = 1;
    [SerializeField] private float airJumpMult = 0.5f;

    [SerializeField] private Transform scythe;

    [SerializeField] Vector2 wallJump;
    
    [Space]
    [Header("WallSlides")]
    [SerializeField] private float wallSlideMaxSpeed = 3.0f;
    float gravity, jumpSpeed, minJumpSpeed;

    [Space]
    [Header("Dash")]
    [SerializeField] float dashTime = 0.5f;
    [SerializeField] float dashBurst = 50.0f;
    float dashVelo, currDash;

    [Space]
    [Header("Speed")]
    [SerializeField] Vector2 velocity;

    MyPhysics ctrl;
    float smoothVel;
    float currentUnstick;
    int currentAirJumps;
    Rewired.Player playerInput;
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        playerInput = Rewired.ReInput.players.GetPlayer(GetComponent<ReaperConts>().rewiredPlayerId);
        ctrl = GetComponent<MyPhysics>();
        CalculateMoveValues();
        anim = GetComponentInChildren<Animator>();
    }

    void CalculateMoveValues() {
        // From h = ½ g t²: the defaults jumpHeight 4 and timeToJumpApex 0.4 give gravity = -8 /
        // 0.16 = -50 and jumpSpeed = 50 * 0.4 = 20.
        gravity = -(2*jumpHeight)/Mathf.Pow(timeToJumpApex, 2);
        jumpSpeed = Mathf.Abs(gravity * timeToJumpApex);

        // This is the launch speed that rises exactly minJumpHeight: sqrt(2 * 50 * 3) ≈ 17.3 with
        // the defaults.
        minJumpSpeed = Mathf.Sqrt(2 * Mathf.Abs(gravity) * minJumpHeight);
    }

    bool WallSliding()
    {
        return (ctrl.collision.left || ctrl.collision.right) && !ctrl.collision.bellow && velocity.y < 0;
    }

    // Update is called once per frame
    void Update()
    {
        float input = playerInput.GetAxis("MoveX");

        bool wallSliding = false;
        // -wallForce points away from the wall: a wall on the left gives +wallJump.x, pushing
        // right.
        int wallForce = ctrl.collision.left?-1:1;
        if(WallSliding())
        {
            wallSliding = true;

            currentAirJumps = 0;//Whenever the player slides the character regenerates the air jumps

            if(velocity.y < -wallSlideMaxSpeed)
                velocity.y = -wallSlideMaxSpeed;
        }
        // currentUnstick counts time since the body was last grounded; under unstickTime (0.1 s)
        // after leaving a ledge, a ground jump is still allowed.
        currentUnstick += Time.deltaTime;

        if(ctrl.collision.above || ctrl.collision.bellow) 
            velocity.y = 0;

        if(ctrl.collision.bellow) {
            currentUnstick = 0;
            currentAirJumps = 0;
        }
        bool wasGrounded = currentUnstick < unstickTime;
        bool hasAirjumps = airJumps > currentAirJumps;

        if(playerInput.GetButtonDown("Jump"))
        {
            if(wallSliding) {
                velocity.x = wallJump.x * -wallForce;
                velocity.y = wallJump.y;
            }
            else if(wasGrounded || hasAirjumps)
            {
                velocity.y = jumpSpeed;
                // A jump begun after the grace period is an air jump: it has half speed by default
                // and uses up one of the airJumps.
                if(currentUnstick >= unstickTime)
                {
                    velocity.y *= airJumpMult;
                    currentAirJumps++;
                }
                // This closes the grace window, so one grounding cannot give two ground jumps.
                currentUnstick = unstickTime;
            }
        }
        if(playerInput.GetButtonUp("Jump"))
        {
            // Releasing Jump early caps upward speed at minJumpSpeed, so the jump rises about
            // minJumpHeight beyond that point.
            if(velocity.y > minJumpSpeed)
                velocity.y = minJumpSpeed;
        }

        // A new dash starts only after the last one has decayed below 0.05; dashVelo then eases
        // from dashBurst toward zero over about dashTime.
        if(dashVelo < 0.05f && playerInput.GetButtonDown("Dash"))
        {
            dashVelo = dashBurst;
            currDash = dashBurst;
        }

        float targetSpeed = input * moveSpeed;

        float acceleration = (ctrl.collision.bellow)?accelerationGround:accelerationAir;
    
        velocity.x = Mathf.SmoothDamp(velocity.x, targetSpeed, ref smoothVel, acceleration);

        dashVelo = Mathf.SmoothDamp(dashVelo, 0, ref currDash, dashTime);
        if(dashVelo > 0.05f) {
            // While dashing, gravity is suspended and the vertical speed is held at 1.
            velocity.y = 1;
        }
        else {
            velocity.y += gravity * Time.deltaTime;
        }

        anim.SetFloat("velocityX", Mathf.Clamp01(Mathf.Abs(velocity.x)/moveSpeed));
        anim.SetFloat("velocityY", velocity.y);
        anim.SetBool("grounded", ctrl.collision.bellow);

        Vector3 scale = transform.localScale;
        scale.x = -ctrl.collision.xMoveDir;
        transform.localScale = scale;

        Vector3 scytheScale = scythe.localScale;
        // The scythe flips only when its scale sign matches xMoveDir, so it flips once per turn;
        // negating z mirrors its tilt as well.
        if(Mathf.Sign(scytheScale.x) == ctrl.collision.xMoveDir) {
            scytheScale.x *= -1;
            scythe.localScale = scytheScale;
            Vector3 angle = scythe.eulerAngles;
            angle.z *= -1;
            scythe.eulerAngles = angle;
        }
        // The dash is added along the facing direction; holding MoveY negative lets Move drop
        // through JumpThrough platforms.
        ctrl.Move(
            (velocity + ctrl.collision.xMoveDir * Vector2.right * dashVelo) 
            * Time.deltaTime, 
            playerInput.GetNegativeButton("MoveY")
        );
    }

    public double GetFacingDirection() => ctrl.collision.xMoveDir;
}
