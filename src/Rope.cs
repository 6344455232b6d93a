/*
 * Simulates a rope between StartPoint and EndPoint using Verlet integration and draws it with a
 * LineRenderer. Each point keeps its current and previous positions. Simulate moves the free
 * points by their implied velocity and gravity, then runs ApplyConstraint 50 times. That pulls
 * neighbouring points back to ropeSegLen apart and pins the two ends. Changing ropeLength at
 * runtime rebuilds the points, pre-settles them, and syncs a child DistanceJoint2D.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rope : MonoBehaviour
{
    [SerializeField] private float ropeLength = 3f;

    private float ropeSegLen = 0.25f;

    private int segmentCount = 35;
    private float lineWidth = 0.1f;

    public Transform StartPoint;
    public Transform EndPoint;

    private LineRenderer lineRenderer;
    private List<RopeSegment> ropeSegments;

    private float oldLength;

    private void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        UpdateRopeLength();
    }

    private void UpdateRopeLength()
    {
        ropeSegments = new List<RopeSegment>();

        Vector3 ropeStartPoint = StartPoint.position;

        // Example: a ropeLength of 3 with a segment length of 0.25 gives ceil(12) = 12 points. The
        // true length is therefore rounded up to a whole segment.
        segmentCount = (int)System.Math.Ceiling(ropeLength / ropeSegLen);
        for (int i = 0; i < segmentCount; i++)
        {
            // New points start in a vertical line below StartPoint, with no velocity.
            ropeSegments.Add(new RopeSegment(ropeStartPoint));
            ropeStartPoint.y -= ropeSegLen;
        }

        oldLength = ropeLength;

        // The 300 steps settle the rope before it is drawn, so it does not appear as a straight
        // vertical line.
        for (int i = 0; i < 300; i++)
        {
            Simulate();
        }
        
        // The joint distance is set to ropeLength, not to segmentCount × ropeSegLen.
        GetComponentInChildren<DistanceJoint2D>().distance = ropeLength;
    }
    
    private void Update()
    {
        if (oldLength != ropeLength)
        {
            UpdateRopeLength();
        }

        DrawRope();
    }

    private void FixedUpdate()
    {
        Simulate();
    }

    private void Simulate()
    {
        // SIMULATION
        Vector2 forceGravity = new Vector2(0f, -1f);

        // The loop starts at 1 because point 0 is pinned to StartPoint in ApplyConstraint.
        for (int i = 1; i < segmentCount; i++)
        {
            RopeSegment segment = ropeSegments[i];
            Vector2 velocity = segment.posNow - segment.posOld;
            segment.posOld = segment.posNow;
            // Verlet step: the change since the last step is reused as velocity, so no separate
            // velocity is stored. Gravity is added directly to the position.
            segment.posNow += velocity;
            segment.posNow += forceGravity * Time.fixedDeltaTime;
            ropeSegments[i] = segment;
        }

        //CONSTRAINTS
        for (int i = 0; i < 50; i++)
        {
            ApplyConstraint();
        }
    }

    private void ApplyConstraint()
    {
        //Constrant to First Point transform 
        RopeSegment firstSegment = ropeSegments[0];
        firstSegment.posNow = StartPoint.position;
        ropeSegments[0] = firstSegment;

        //Constrant to second Point region 
        RopeSegment endSegment = ropeSegments[ropeSegments.Count - 1];
        endSegment.posNow = EndPoint.position;
        ropeSegments[ropeSegments.Count - 1] = endSegment;

        // Each pass corrects neighbouring pairs in order. Repeating the pass, which Simulate does
        // 50 times, spreads the fixes along the rope.
        for (int i = 0; i < segmentCount - 1; i++)
        {
            RopeSegment currSeg = ropeSegments[i];
            RopeSegment nextSeg = ropeSegments[i+1];
            
            float dist = (currSeg.posNow - nextSeg.posNow).magnitude;
            float error = Mathf.Abs(dist - ropeSegLen);
            Vector2 changeDir = Vector2.zero;

            if (dist > ropeSegLen)
            {
                changeDir = (currSeg.posNow - nextSeg.posNow).normalized;

            } else if (dist < ropeSegLen)
            {
                // Example: if the points are 0.35 apart, the error is 0.1, and the two are moved
                // 0.1 closer in total. If they are 0.15 apart, they are pushed 0.1 apart.
                changeDir = (nextSeg.posNow - currSeg.posNow).normalized;
            }
            Vector2 changeAmount = changeDir * error;

            // Point 0 is pinned, so on the first pair only the next point takes the whole
            // correction.
            if (i != 0)
            {
                currSeg.posNow -= changeAmount * 0.5f;
                ropeSegments[i] = currSeg;
                nextSeg.posNow += changeAmount * 0.5f;
                ropeSegments[i + 1] = nextSeg;
            }
            else
            {
                // The last point may be shifted here, but the next ApplyConstraint call pins it
                // back to EndPoint.
                nextSeg.posNow += changeAmount;
                ropeSegments[i + 1] = nextSeg;
            }
        }
    }

    private void DrawRope() {
        lineRenderer.startWidth = lineWidth;
        lineRenderer.endWidth = lineWidth;

        Vector3[] ropePositions = new Vector3[segmentCount];
        for (int i = 0; i < segmentCount; i++)
        {
            ropePositions[i] = ropeSegments[i].posNow;
        }

        lineRenderer.positionCount = ropePositions.Length;
        lineRenderer.SetPositions(ropePositions);
    }

    public bool IsWithinDistance(Vector2 obj, float distance)
    {
        // Only the points are tested, not the lines between them. A point between two points can
        // count as out of range when it is close to the drawn line.
        foreach (var ropeSeg in ropeSegments)
        {
            if (Vector2.Distance(obj, ropeSeg.posNow) <= distance)
            {
                return true;
            }
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        // This needs a RopeController on the same object.
        Gizmos.color = GetComponent<RopeController>().slotColor;
        Gizmos.DrawLine(StartPoint.position, EndPoint.position);

        Gizmos.DrawWireSphere(StartPoint.position, 0.1f);
        Gizmos.DrawWireSphere(EndPoint.position, 0.1f);
    }

    public struct RopeSegment
    {
        public Vector2 posNow;
        public Vector2 posOld;

        public RopeSegment(Vector2 pos) {
            posNow = pos;
            posOld = pos;
        }
    }
}
