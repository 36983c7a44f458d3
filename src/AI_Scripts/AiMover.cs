/*
 * Moves a character controller along a waypoint route toward a goal, driven by Update each frame
 * while FollowPath is set. MoveTo picks start and target waypoints with
 * WaypointNode.FindClosestWaypoint, using IsPathClear as the line-of-sight test, then gets a node
 * list from the A* Pathfinder; SetNewPath installs that list and resets the index. Each frame
 * MovementLogic skips ahead to the furthest route point in clear sight and blends the straight
 * heading with a raycast steering heading before moving. MoveBackwards switches to reversing,
 * which uses steering only. GroupMovement raises the ExtraNodeCost of the occupied waypoint so
 * searches through it cost more, and all positions are flattened to y = -2 so comparisons and
 * raycasts share one horizontal plane.
 */
using Pathfinder;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AiMover : MonoBehaviour
{
    public delegate void GoalReached();

    /// <summary>
    /// Raised in forward movement when the mover comes within distanceToReachWaypoint of
    /// mGoalPosition, right after FollowPath is cleared.
    /// </summary>
    public event GoalReached OnGoalReached;

    public float distanceToReachWaypoint;
    public bool DrawPath;

    /// <summary>
    /// Gates all per-frame movement: SetNewPath and MoveBackwards set it, while Stop and reaching
    /// the goal clear it.
    /// </summary>
    public bool FollowPath { get; set; }

    /// <summary>
    /// Length of the steering rays in Steer, and also the length the straight and blended headings
    /// are scaled to in MoveTowards.
    /// </summary>
    public float steeringDistance;
    /// <summary>
    /// Degrees of turn in Steer, divided by the free ray length, so a shorter clear distance gives
    /// a sharper turn.
    /// </summary>
    public float steeringTurnFactor;
    /// <summary>
    /// Lerp rate per second from the previous heading to the new one, used to smooth direction
    /// changes in both movement modes.
    /// </summary>
    public float rotationCorrectionSpeed;

    private CharacterController characterController;

    private AiStateMachine mAiStateMachine;
    private Pathfinder<WaypointNode> mPathfinder;

    private enum MovementDirection
    {
        Forward,
        Backward
    };

    /// <summary>
    /// Node list from the last FindPath; it is empty when no route exists, and FindPosition then
    /// falls back to mGoalPosition.
    /// </summary>
    private List<WaypointNode> mPath;

    private WaypointNode mCurrentWaypointNode;
    private WaypointNode mOldWaypointNode;
    private Tail mTail;

    private Vector3 mGoalPosition;
    private Vector3 mNextPosition;
    /// <summary>
    /// Index into mPath of the point being steered to; any index at or past mPath.Count stands for
    /// the goal itself.
    /// </summary>
    private int mCurrentPathIndex;
    private int layerMask;

    private List<Vector3> rayCastOffsets;

    //Debug
    private Vector3 pointToLookAt;

    private Vector3 mMoveTowardsWaypoint;
    private Vector3 mMoveDirectionPoint;
    private Vector3 mMoveSteeringPoint;

    /// <summary>
    /// Last frame's smoothed heading, shared by forward and backward movement so switching modes
    /// blends from the current heading.
    /// </summary>
    private Vector3 mOldDirection;

    private MovementDirection mMovementDirection;

    public bool StuckInCorner
    {
        get { return mStuckInCorner; }
    }
    /// <summary>
    /// Cleared at each MovementLogic pass while following, and set only by DoBackwardsMovement when
    /// Steer finds no room behind.
    /// </summary>
    private bool mStuckInCorner;
    private WaypointNode tester;
    private List<Vector3> directionTest;
    private RaycastHit hitinfo;

    // Use this for initialization
    void Start()
    {
        characterController = GetComponent<CharacterController>();
        // Each of the pathfinder's open and closed sets holds at most 100 nodes.
        mPathfinder = new Pathfinder<WaypointNode>(100);
        mAiStateMachine = GetComponent<AiStateMachine>();

        mTail = GetComponent<Tail>();

        mStuckInCorner = false;

        FollowPath = false;

        rayCastOffsets = new List<Vector3>();

        //Debug
        mCurrentWaypointNode = null;
        // Only layer 14 is tested by IsPathClear.
        layerMask = 1 << 14;
    }

    // Update is called once per frame
    void Update()
    {
        if (FollowPath)
        {
            // Passing the previous node limits the search to it and its neighbours; the first call
            // passes null, so every waypoint is searched.
            mCurrentWaypointNode = WaypointNode.FindClosestWaypoint(GetPosition(), IsPathClear, mCurrentWaypointNode);


            MovementLogic();
            // Runs after the tracked node is updated, so the penalty follows the node just found.
            GroupMovement();
        }
    }

    public void Stop()
    {
        FollowPath = false;
    }

    /// <summary>
    /// The tracked node is reused as the start, and all waypoints are searched only when none is
    /// tracked yet.
    /// </summary>
    public void MoveTo(WaypointNode node)
    {
        WaypointNode start = mCurrentWaypointNode;

        if (start == null)
        {
            start = WaypointNode.FindClosestWaypoint(GetPosition(), IsPathClear, null);
        }

        mGoalPosition = node.Position;
        SetNewPath(mPathfinder.FindPath(start, node));
        mMovementDirection = MovementDirection.Forward;
    }

    /// <summary>
    /// The target may lie off the graph: the route runs to the waypoint nearest the position, and
    /// FindPosition then supplies the raw position once the index passes the list.
    /// </summary>
    public void MoveTo(Vector3 position)
    {
        WaypointNode start = WaypointNode.FindClosestWaypoint(GetPosition(), IsPathClear, mCurrentWaypointNode);
        // Kept only for the gizmo sphere in OnDrawGizmos.
        tester = start;
        WaypointNode target = WaypointNode.FindClosestWaypoint(position, IsPathClear, null);
        mGoalPosition = position;
        SetNewPath(mPathfinder.FindPath(start, target));
        mMovementDirection = MovementDirection.Forward;
    }

    public void MoveBackwards()
    {
        mMovementDirection = MovementDirection.Backward;
        FollowPath = true;
    }

    public void RotateTowards(Vector3 lookAt)
    {
        Vector3 direction = lookAt - GetPosition();
        direction.y = 0;

        // Slerp by rotationSpeed * deltaTime turns only part of the way each frame, so facing
        // converges over several frames.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), mAiStateMachine.rotationSpeed * Time.deltaTime);

        //Prevent x and z rotation
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Removes the penalty GroupMovement put on the tracked node; it needs mCurrentWaypointNode to
    /// be non-null.
    /// </summary>
    public void ResetExtraCost()
    {
        mCurrentWaypointNode.ExtraNodeCost = 0;
    }

    private void SetNewPath(List<WaypointNode> path)
    {
        FollowPath = true;
        mPath = path;
        mCurrentPathIndex = 0;
        // Flattening the goal lets the exact equality checks in MovementLogic and
        // FindPossibleDirectPath match positions that are also flattened to -2.
        mGoalPosition.y = -2;
        mNextPosition = FindPosition(mCurrentPathIndex);
    }

    /// <summary>
    /// When the tracked node changes, the 100 penalty moves from the old node to the new one. On
    /// the first change mOldWaypointNode is null, so it takes the current node, is zeroed and is
    /// then set to 100 again.
    /// </summary>
    private void GroupMovement()
    {
        if (mCurrentWaypointNode != mOldWaypointNode)
        {
            if (mOldWaypointNode == null)
            {
                mOldWaypointNode = mCurrentWaypointNode;
            }
            mOldWaypointNode.ExtraNodeCost = 0;
            mCurrentWaypointNode.ExtraNodeCost = 100;
            mOldWaypointNode = mCurrentWaypointNode;
        }
    }

    /// <summary>
    /// In forward mode it re-aims at the furthest visible route point, moves, and on arrival either
    /// finishes at the goal or advances the index.
    /// </summary>
    private void MovementLogic()
    {
        if (FollowPath)
        {
            mStuckInCorner = false;
            if (mMovementDirection == MovementDirection.Forward)
            {
                mNextPosition = FindPossibleDirectPath();
                mNextPosition.y = -2;
                MoveTowards(mNextPosition);

                if ((mNextPosition - GetPosition()).magnitude < distanceToReachWaypoint)
                {
                    if (mNextPosition == mGoalPosition)
                    {
                        FollowPath = false;

                        //Invoke the eventhandler (if it has some public listener attached)
                        if (OnGoalReached != null)
                            OnGoalReached.Invoke();
                    }

                    // Past the goal the index keeps rising, and FindPosition just keeps returning
                    // the goal.
                    mCurrentPathIndex++;
                    mNextPosition = FindPosition(mCurrentPathIndex);
                }
            }

            else
            {
                DoBackwardsMovement();
            }
        }
    }

    /// <summary>
    /// The controller centre is added as a world offset and the result is flattened to the movement
    /// plane.
    /// </summary>
    private Vector3 GetPosition()
    {
        Vector3 position = transform.position + characterController.center;
        position.y = -2;
        return position;
    }

    /// <summary>
    /// With mPath.Count 3, indices 0 to 2 return node positions and index 3 or higher returns
    /// mGoalPosition.
    /// </summary>
    private Vector3 FindPosition(int index)
    {
        Vector3 position;
        if (index < mPath.Count)
        {
            position = mPath[index].Position;
        }
        else
        {
            position = mGoalPosition;
        }

        return position;
    }

    /// <summary>
    /// Probes each point after the current index and keeps the last one reachable in a clear line,
    /// moving mCurrentPathIndex to it. For example, at index 1 with points 2 and 3 clear and 4
    /// blocked, it returns point 3 and sets the index to 3; if point 2 is blocked, mNextPosition is
    /// returned unchanged.
    /// </summary>
    private Vector3 FindPossibleDirectPath()
    {
        Vector3 position = mNextPosition;

        int testIndex = mCurrentPathIndex;

        while (true)
        {
            testIndex++;
            Vector3 testPosition = FindPosition(testIndex);

            if (!IsPathClear(GetPosition(), testPosition))
            {
                break;
            }

            position = testPosition;
            mCurrentPathIndex = testIndex;

            // Every index beyond the list yields the goal, so without this break the loop would
            // never end once the goal is visible.
            if (position == mGoalPosition)
            {
                break;
            }
        }

        return position;
    }

    /// <summary>
    /// Casts three rays from start toward end on layer 14, through the centre and through each side
    /// at 85% of the controller radius, so the body's width is checked; any hit counts as blocked.
    /// </summary>
    private bool IsPathClear(Vector3 start, Vector3 end)
    {
        float collideRatio = characterController.radius * 0.85f;
        start.y = -2;
        end.y = -2;
        Vector3 direction = end - start;
        float distance = direction.magnitude;

        direction.Normalize();

        rayCastOffsets = new List<Vector3>()
        {
            Vector3.zero,
            Quaternion.AngleAxis(90, Vector3.up) * direction * collideRatio,
            Quaternion.AngleAxis(90, Vector3.down) * direction * collideRatio
        };

        // Kept in fields, together with hitinfo, so OnDrawGizmos can show the rays of the latest
        // test.
        directionTest = new List<Vector3>();

        foreach (Vector3 directionOffset in rayCastOffsets)
        {
            directionTest.Add(direction);

            if (Physics.Raycast(start + directionOffset, direction, out hitinfo, distance, layerMask))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks if the dino wants to go a certain direction, but something hinders it by moving it to the direction,
    /// the most open space.
    /// </summary>
    /// <param name="steerDirection">The direction to where the dino wants to go</param>
    /// <returns>Returns the hindered direction to where the dino must go.</returns>
    private Vector3 Steer(Vector3 steerDirection)
    {
        // Casts two parallel rays from the body's left and right edges on layers 9 and 14. On a
        // hit it turns away from the nearer side by steeringTurnFactor divided by the other side's
        // clear length. For example, with a left hit at 2, no right hit, steeringDistance 5 and
        // factor 30, it rotates by +6 degrees about up, toward the right.
        Vector3 steeringDirection = steerDirection;

        float rayCastOffset = GetComponent<CharacterController>().radius * 0.85f;


        // Make the start position a bit ahead of the dino
        Vector3 rayOrigin = GetPosition();

        // Make to left and right rayCast for detection
        Vector3 startRayLeft = rayOrigin - Quaternion.AngleAxis(90, transform.up) * steeringDirection * rayCastOffset;
        Vector3 startRayRight = rayOrigin + Quaternion.AngleAxis(90, transform.up) * steeringDirection * rayCastOffset;

        RaycastHit hitLeft, hitRight;
        int mask = (1 << 9) | (1 << 14);
        bool leftDetection = Physics.Raycast(startRayLeft, steeringDirection, out hitLeft, steeringDistance, mask);
        bool rightDetection = Physics.Raycast(startRayRight, steeringDirection, out hitRight, steeringDistance, mask);

        float rayLength = steeringDistance;

        if (leftDetection || rightDetection)
        {
            float leftLength = steeringDistance;
            float rightLength = steeringDistance;

            if (leftDetection)
            {
                leftLength = hitLeft.distance;
            }
            if (rightDetection)
            {
                rightLength = hitRight.distance;
            }

            Quaternion rotation;

            if (leftLength < rightLength)
            {
                rayLength = rightLength;
                rotation = Quaternion.AngleAxis(steeringTurnFactor * 1 / rightLength, Vector3.up);
            }
            else
            {
                rayLength = leftLength;
                rotation = Quaternion.AngleAxis(-steeringTurnFactor * 1 / leftLength, Vector3.up);
            }

            Vector3 newDirection = rotation * steeringDirection;
            steeringDirection = newDirection;
        }

        // The start direction is unit length here, so this tests rayLength > 2 × radius. Otherwise
        // the origin is returned, which callers see as a zero vector, meaning there is no room.
        if (Vector3.Distance(rayOrigin, rayOrigin + steeringDirection * rayLength) > GetComponent<CharacterController>().radius * 2)
        {
            // Return new path position to be steered around the obstacle
            return rayOrigin + (steeringDirection * rayLength);
        }

        return rayOrigin;
    }

    /// <summary>
    /// Blends the heading to the target with the steering heading from the current facing, and
    /// ignores steering when the two differ by more than 45 degrees. The result is then smoothed,
    /// drives the tail animation side, turns the body and moves it along its forward axis.
    /// </summary>
    private void MoveTowards(Vector3 position)
    {
        Vector3 direction = position - GetPosition();
        direction.y = 0;

        Vector3 straightDirection = direction.normalized * steeringDistance;
        Vector3 steeringDirection = Steer(transform.forward) - GetPosition();

        if (Vector3.Angle(straightDirection, steeringDirection) > 45)
        {
            direction = straightDirection;
        }
        else
        {
            direction = (straightDirection + steeringDirection).normalized * steeringDistance;
        }

        direction = Vector3.Lerp(mOldDirection, direction, rotationCorrectionSpeed * Time.deltaTime);

        float enemyRotation = Vector3.Angle(direction, transform.forward);

        // Cross(forward, up) points to the body's left, so a negative dot means the heading lies
        // to the right.
        if (Vector3.Dot(direction.normalized, Vector3.Cross(transform.forward, Vector3.up)) < 0)
        {
            mTail.DoTailAnimation(Tail.TailAnimation.Right, enemyRotation);
        }
        else
        {
            mTail.DoTailAnimation(Tail.TailAnimation.Left, enemyRotation);
        }

        if (DrawPath)
        {
            mMoveSteeringPoint = GetPosition() + steeringDirection;
            mMoveTowardsWaypoint = GetPosition() + straightDirection;
            mMoveDirectionPoint = GetPosition() + direction;
        }

        // If somehow the direction is zero, just keep forward direction
        if (direction.sqrMagnitude < 0.001f)
            direction = transform.forward;

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), mAiStateMachine.rotationSpeed * Time.deltaTime);

        //Prevent x and z rotation
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        Vector3 moveForward = transform.TransformDirection(Vector3.forward);

        // Speed scales with alignment: a heading 60 degrees off forward gives 0.5, and 90 degrees
        // or more gives 0, so the body turns in place.
        float signalStrengt = Vector3.Dot(moveForward, direction.normalized);
        signalStrengt = Mathf.Clamp01(signalStrengt);


        mOldDirection = direction;

        direction = moveForward * mAiStateMachine.CurrentSpeed * signalStrengt;

        // SimpleMove treats the vector as a velocity in units per second, ignores its y part and
        // applies gravity.
        characterController.SimpleMove(direction);
    }

    /// <summary>
    /// Reverses using only Steer's answer behind the body. When Steer returns the origin, the
    /// corner flag is set and there is no movement this frame. The body faces opposite the steering
    /// heading, so moving along its back axis follows that heading.
    /// </summary>
    private void DoBackwardsMovement()
    {
        Vector3 steeringDirection = Steer(-transform.forward) - GetPosition();

        if (steeringDirection.magnitude < 0.001f)
        {
            mStuckInCorner = true;
            return;
        }

        steeringDirection = steeringDirection.normalized * steeringDistance;

        steeringDirection = Vector3.Lerp(mOldDirection, steeringDirection, rotationCorrectionSpeed * Time.deltaTime);

        if (DrawPath)
        {
            mMoveDirectionPoint = GetPosition() + steeringDirection;
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-steeringDirection), mAiStateMachine.rotationSpeed * Time.deltaTime);

        //Prevent x and z rotation
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        Vector3 moveBackward = transform.TransformDirection(Vector3.back);
        float signalStrength = Vector3.Dot(moveBackward, steeringDirection.normalized);
        signalStrength = Mathf.Clamp01(signalStrength);

        mOldDirection = steeringDirection;

        steeringDirection = moveBackward * mAiStateMachine.CurrentSpeed * signalStrength;

        characterController.SimpleMove(steeringDirection);
    }

    /// <summary>
    /// Shows the route, the current target point, the side-ray origins and directions of the last
    /// IsPathClear, the last hit, and the three heading points from MoveTowards.
    /// </summary>
    void OnDrawGizmos()
    {
        if (mPath != null && DrawPath)
        {
            if (mPath.Count > 0)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(mPath[0].Position, 0.2f);
                for (int i = 1; i < mPath.Count; ++i)
                {
                    Gizmos.DrawLine(mPath[i - 1].Position, mPath[i].Position);
                    Gizmos.DrawSphere(mPath[i].Position, 0.2f);
                }

                Gizmos.DrawLine(mPath[mPath.Count - 1].Position, mGoalPosition);
                Gizmos.DrawSphere(mGoalPosition, 0.2f);
            }

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(GetPosition(), mNextPosition);
            Gizmos.DrawSphere(mNextPosition, 0.4f);

            Gizmos.color = Color.yellow;

            // rayCastOffsets is empty until IsPathClear first runs, and that same call fills
            // directionTest, so the inner loop never reads a null list.
            foreach (Vector3 directionOffset in rayCastOffsets)
            {
                Gizmos.DrawSphere(GetPosition() + directionOffset, 0.2f);

                foreach (Vector3 testDirection in directionTest)
                {
                    Gizmos.DrawRay(GetPosition() + directionOffset, testDirection);
                }
            }

            Gizmos.DrawSphere(hitinfo.point, 0.3f);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(mMoveSteeringPoint, 0.3f);

            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(mMoveTowardsWaypoint, 0.3f);

            Gizmos.color = Color.white;
            Gizmos.DrawSphere(mMoveDirectionPoint, 0.3f);

            Gizmos.color = new Color(1.0f, 0.4f, 0.0f);
            if (tester != null)
            {
                Gizmos.DrawSphere(tester.Position, 1f);
            }
        }
    }
}
