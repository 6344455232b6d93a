/*
 * Moves a box-collider body by a per-frame displacement and stops it at colliders on
 * collisionMask, using rows of raycasts cast from a box inset by skin. Move resets the CollInfo
 * flags, rebuilds the corner origins, and trims the horizontal part of the move. It then trims the
 * vertical part, whose rays are shifted by the already-trimmed x, and finally translates the body.
 * The flags and xMoveDir stay readable after the call, so the next frame sees the last contacts.
 */
using UnityEngine;

public class MyPhysics : MonoBehaviour
{
    [SerializeField] private float skin = 0.15f;
    [Range(2, 10)]
    [SerializeField] private int horizRayCount = 4;
    [Range(2, 10)]
    [SerializeField] private int verticRayCount = 4;
    [SerializeField] private LayerMask collisionMask;

    private float vertRaySpacing;
    private float horizRaySpacing;
    private BoxCollider2D coll;

    private RaycastOrigin rcOrigin;
    public CollInfo collision;
    
    // Start is called before the first frame update
    void Start()
    {
        coll = GetComponent<BoxCollider2D>();
        CalculateRaySpacing();
        // Gives a facing of right until the first nonzero horizontal move; ReaperMovement reads it
        // to set the sprite's facing.
        collision.xMoveDir = 1;
    }

    public void Move(Vector2 velocity, bool fall) {
        //This next function should be called before calculating the movement
        collision.Reset();

        if(velocity.x != 0) {
            // xMoveDir keeps the last nonzero direction, so a stopped body still reports which way
            // it faced.
            collision.xMoveDir = (int)Mathf.Sign(velocity.x);
        }
        UpdateCorners();

        // resolve horiz collision
        if(System.Math.Abs(velocity.x) > 0.001f) {
            HorizontalCollision(ref velocity);
        }
        // resolve vertical collision
        if(velocity.y != 0) {
            VerticalCollision(ref velocity, fall);
        }

        transform.Translate(velocity);
    }

    private void VerticalCollision(ref Vector2 velocity, bool fall)
    {
        float dir = Mathf.Sign(velocity.y);
        float rayLenght = Mathf.Abs(velocity.y) + skin;
        for(int i=0;i<verticRayCount;++i) {
            // The rays run along the top or bottom edge, shifted by the horizontal move, so they
            // test where the box will be after that move.
            Vector2 rayOrigin = dir==1?rcOrigin.topLeft:rcOrigin.bottomLeft;
            rayOrigin += Vector2.right*(vertRaySpacing*i + velocity.x);
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.up*dir, rayLenght, collisionMask);

            if(hit) {
                // JumpThrough platforms are passed through when moving up, when the ray starts
                // inside them, or when falling with the fall flag set; otherwise they block like
                // any other collider.
                if(hit.collider.CompareTag("JumpThrough") &&
                    (dir == 1 || hit.distance == 0 || (dir == -1 && fall))) //if going allow collision
                {
                    continue;
                }
                // Because rays start skin inside the edge, hit.distance - skin puts the box flush
                // with the surface: skin 0.15 and a hit at 0.4 allow a move of 0.25. Shortening
                // the ray means later rays only react to nearer hits.
                velocity.y = (hit.distance - skin) * dir;
                rayLenght = hit.distance;
                collision.above = dir == 1;
                collision.bellow = dir == -1;
            }
            Debug.DrawLine(rayOrigin, rayOrigin + Vector2.up*dir*rayLenght, Color.red);
        }
    }

    private void HorizontalCollision(ref Vector2 velocity)
    {
        float dir = collision.xMoveDir;
        float rayLenght = Mathf.Abs(velocity.x) + skin;
        for(int i=0;i<horizRayCount;++i) {
            Vector2 rayOrigin = dir==1?rcOrigin.topRight:rcOrigin.topLeft;
            rayOrigin += Vector2.down*(horizRaySpacing*i);

            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, Vector2.right*dir, rayLenght, collisionMask);
            if(hit) {
                // A zero-distance hit means the ray began inside a collider, and that ray is
                // ignored.
                if(hit.distance == 0) continue;
                velocity.x = (hit.distance - skin) * dir;
                rayLenght = hit.distance;
                collision.right = dir == 1;
                collision.left = dir == -1;
            }
            Debug.DrawLine(rayOrigin, rayOrigin + Vector2.right*dir*rayLenght, Color.red);
        }
    }

    private void CalculateRaySpacing()
    {
        var bounds = SkinnedBounds();

        // Count minus one gaps span the inset box: a height of 1.7 with 4 rays gives a spacing of
        // 1.7 / 3 ≈ 0.567.
        horizRaySpacing = bounds.size.y / (horizRayCount - 1);
        vertRaySpacing = bounds.size.x / (verticRayCount - 1);
    }

    private void UpdateCorners() {
        var bounds = SkinnedBounds();

        rcOrigin.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
        rcOrigin.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
        rcOrigin.topLeft = new Vector2(bounds.min.x, bounds.max.y);
        rcOrigin.topRight = new Vector2(bounds.max.x, bounds.max.y);
    }

    private Bounds SkinnedBounds() {
        var bounds = coll.bounds;
        // A negative expansion shrinks the bounds by skin on every side.
        bounds.Expand(skin * -2);
        return bounds;
    }

    private struct RaycastOrigin {
        public Vector2 topLeft, topRight;
        public Vector2 bottomLeft, bottomRight;
    }
    
    public struct CollInfo {
        public bool above, bellow;
        public bool left, right;
        public int xMoveDir;

        public void Reset() => above = bellow = left = right = false;
    }
}
