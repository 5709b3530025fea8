/*
 * Walks an NPC to its target along a navmesh path. Starting is refused when no navmesh exists,
 * when there is no target, or when the target is already within distance. The path request is
 * advanced each frame through elaborate() until it returns a path. That path becomes a queue of
 * walk points, which the NPC follows on the ground plane, popping each point once within 0.25
 * units. The path is requested again every one to two seconds. The action fails through
 * onPathfindComplete(false) on an empty path, on a lost target, after 12 seconds, or after being
 * stuck.
 */
using UnityEngine;
using System.Collections.Generic;
using BelnoTec.Pathfind.NavMesh;

public class NpcActionGoto : CharacterController.Action
{
    public delegate void OnPathfindComplete(bool success);
    public OnPathfindComplete onPathfindComplete;

    public float distance;
    public float targetOffsetMul;

    // pathfinding
    Navmesh navMesh;
    PathFinder pathFinder;
    Vector3? pathEndPoint;

    float _pathfindDelay;
    /// <summary>
    /// Stuck time allowed before giving up. Blocked time grows in 0.4 steps, so two blocked checks
    /// in a row (0.8) exceed it.
    /// </summary>
    float pathfindBlockedMovementTimeout = 0.6f;
    float pathfindNormalMovementTimeout = 12;
    float pathfindStartTime;
    float pathfindMovementTimeoutCheckPeriod = 0.4f;
    /// <summary>
    /// Base repath interval; each request adds a random 0 to 1 seconds, so NPCs spread their
    /// repaths over time.
    /// </summary>
    float pathfindDelay = 1;
    float lastTimeoutTimeCheck;
    Vector3 lastTimeoutPositionCheck;
    float blockedTimeoutBuildupTime;

    LinkedList<WalkPoint> walkPoints = new LinkedList<WalkPoint>();

    /// <summary>
    /// Raises the start and end points 0.4 units before the navmesh lookups.
    /// </summary>
    Vector3 fixer = new Vector3(0, 0.4f, 0);
    protected override bool _allowStartAction()
    {
        if(NavmeshBehaviour.activeNavmeshGenerators.Count < 1)
        {
            return false;       
        }
        navMesh = Navmesh.rootNavmesh;

        if(navMesh == null)
        {
            return false;
        }

        return startPathfind();
    }

    protected override void _startAction()
    {
    }

    bool startPathfind()
    {
        Vector3 currentDirection;
        // Asks the NPC's target for its position, scaled by targetOffsetMul, together with a
        // direction that is used when picking the end key.
        Vector3? currentDestiny = npcController.target.getTargets(out currentDirection, targetOffsetMul);

        Vector3 startingPoint = controller.myTransform.position + fixer;
        Vector3? destination = currentDestiny;

        {



            if(destination == null)
            {
                pathEndPoint = null;
                return false;    
            }

            destination = destination + fixer;

            // Already close enough: the end point is kept but false is returned. At start, this
            // refuses the action; during a repath, the handler finishes the action.
            if( (startingPoint - destination.Value).magnitude <= distance)
            {
                pathEndPoint = currentDestiny;
                return false;
            }

            float distanceS, distanceE;

            Navmesh.Key startKey = navMesh.findNearestKey(startingPoint, GameOptions.Self.navmeshNearSearchRadius, out distanceS);

            pathFinder = new PathFinder(navMesh, controller);

            Navmesh.Key endKey = navMesh.findNearestKey(destination.Value, GameOptions.Self.navmeshNearSearchRadius, out distanceE, pathFinder, currentDirection);
            // When the nearest navmesh key is more than 1 unit from the destination, the NPC's
            // target is moved onto that navmesh point.
            if(distanceE > 1)
            {
                Vector3 target = navMesh.getPos(endKey);
                npcController.target.setTarget(target, false);
            }

            pathEndPoint = currentDestiny;



            // A failed request clears both the path and the end point, so the start is refused.
            if(!pathFinder.requestPath(startKey, endKey))
            {
                pathFinder = null;
                pathEndPoint = null;
                return false;    
            }

            _pathfindDelay = pathfindDelay + UnityEngine.Random.value;
            pathfindStartTime = EvilTimer.gameplayTimer.time;

            return true;
        }
    }

    protected override void _handleAction()
    {
        // checar timeout de movimento, caso esteja movendo menos que um threshold pr mais que um determinado tanto de tempo, retornar falso no finish.
        if(EvilTimer.gameplayTimer.time > lastTimeoutTimeCheck+ pathfindMovementTimeoutCheckPeriod)
        {
            lastTimeoutTimeCheck = EvilTimer.gameplayTimer.time;
            // Moving less than half the expected distance counts as blocked. For example, at speed
            // 5 the expected distance over 0.4 seconds is 2 units, so under 1 unit counts as
            // blocked.
            if (Vector3.Distance(controller.myTransform.position, lastTimeoutPositionCheck) < 0.5f * pathfindMovementTimeoutCheckPeriod * controller.currentSpeed)
            {
                blockedTimeoutBuildupTime += pathfindMovementTimeoutCheckPeriod;
            }
            else
            {
                blockedTimeoutBuildupTime = 0;
            }

            if(blockedTimeoutBuildupTime > pathfindBlockedMovementTimeout)
            {
                if (onPathfindComplete != null)
                    onPathfindComplete(false);

                finishAction(false);
                return;
            }

            lastTimeoutPositionCheck = controller.myTransform.position;
        }

        // A null end point covers the case where a repath lost the target.
        if(EvilTimer.gameplayTimer.time > pathfindStartTime+ pathfindNormalMovementTimeout || pathEndPoint == null)
        {
            if (onPathfindComplete != null)
                onPathfindComplete(false);

            finishAction(false);
            return;
        }

        if (pathFinder != null)
        {
            PathFinder.Path path = pathFinder.elaborate();
            if (path != null)
            {
                pathFinder = null;

                if(path.nodes.Count == 0)
                {
                    if (onPathfindComplete != null)
                        onPathfindComplete(false);

                    finishAction(false);
                    return;
                }

                walkPoints.Clear();
                foreach (var point in path.getPoints())
                {
                    // Points stop being added once one lies within distance of the end, so the NPC
                    // halts at that range.
                    if (Vector3.Distance(pathEndPoint.Value, point) < distance)
                        break;

                    walkPoints.AddLast(new WalkPoint(point));
                }

                // With zero distance, the exact end point is added last, so the NPC lands on it
                // rather than on the last path node.
                if (distance == 0)
                {
                    walkPoints.AddLast(new WalkPoint(pathEndPoint.Value));
                }

                if (onPathfindComplete != null)
                    onPathfindComplete(true);
            }
        }

        if (walkPoints.Count == 0)
        {
            // Empty walk points while a request is still pending just mean waiting for it.
            if(pathFinder == null)
                finishAction();
            return;
        }

        _pathfindDelay -= EvilTimer.gameplayTimer.deltaTime;

        if(_pathfindDelay <= 0)
        {
            // A false return with an end point set means the target is already within range, so
            // the action is done. A false return with no end point is left to the null check on
            // the next frame.
            if(!startPathfind() && pathEndPoint != null)
            {
                walkPoints.Clear();
                finishAction();
                return;
            }
        }

        Vector3 current = controller.myTransform.position;
        Vector3 target = walkPoints.First.Value.point;

        current.y = 0;
        // Movement and arrival use only X and Z, so height differences do not stop a point from
        // being reached.
        target.y = 0;


        Vector3 direction = (target - current).normalized;

        controller.move(direction.x, direction.z, false, false);

        Vector3 pos = controller.myTransform.position;
        pos.y = 0;

        if((pos - target).magnitude < 0.25f)
        {
            // Reaching the last point completes the action.
            if (walkPoints.Count <= 1)
            {
                walkPoints.Clear();
                finishAction();
                return;
            }
            else
                walkPoints.RemoveFirst();
        }

        npcController.setDirectionToFaceTarget();
    }

    class WalkPoint
    {
        public Vector3 point;
        public bool origialPath = true;

        public WalkPoint(Vector3 p, bool or = true)
        {
            point = p;
            origialPath = or;
        }
    }
}
