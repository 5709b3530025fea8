/*
 * Walks an NPC toward a point taken from its target each frame. The walk succeeds when an optional
 * distance or time budget runs out or the point is reached. It fails when the NPC stalls, runs too
 * long, or would step onto a harmful tile. _startAction turns off free movement and records the
 * start time. _handleAction then runs the stall check, counts down the budgets and takes one step,
 * turning in 45-degree increments around harmful tiles.
 */
using System;
using UnityEngine;

[CreateAssetMenu]
public class NpcActionMovement : CharacterController.Action {

    public float? distance;
    public float? time;
    public float targetOffsetMul;

    private float walkStartTime;
    private float lastTimeoutTimeCheck;
    private Vector3 lastTimeoutPositionCheck;
    private float timeoutBuildupTime;
    /// <summary>
    /// Stall timing in gameplay seconds: position is sampled every 0.3 s, and once stalled samples
    /// add up past 0.5 s the walk fails.
    /// </summary>
    private float walkBlockedMovementTimeout = 0.5f;
    /// <summary>
    /// Caps the whole walk, counted from walkStartTime, regardless of remaining budgets.
    /// </summary>
    private float walkNormalMovementTimeout = 1.2f;
    private float walkMovementTimeoutCheckPeriod = 0.3f;

    protected override void _startAction() {
        controller.freeMovement = false;
        walkStartTime = EvilTimer.gameplayTimer.time;
    }
    protected override void _handleAction() {
        if (EvilTimer.gameplayTimer.time > lastTimeoutTimeCheck + walkMovementTimeoutCheckPeriod) {
            lastTimeoutTimeCheck = EvilTimer.gameplayTimer.time;
            // Stalled means covering less than half of what currentSpeed would cover in one
            // period; for example, speed 4 gives a threshold of 0.5 * 0.3 * 4 = 0.6 units.
            if (Vector3.Distance(controller.myTransform.position, lastTimeoutPositionCheck) < 0.5f * walkMovementTimeoutCheckPeriod * controller.currentSpeed) {
                timeoutBuildupTime += walkMovementTimeoutCheckPeriod;
            } else {
                timeoutBuildupTime = 0f;
            }
            // Two stalled samples in a row (0.3 + 0.3 = 0.6 > 0.5) fail the walk; any sample with
            // enough progress resets the buildup to zero.
            if (timeoutBuildupTime > walkBlockedMovementTimeout) {
                finishAction(false);
                return;
            }
            lastTimeoutPositionCheck = controller.myTransform.position;
        }
        if (EvilTimer.gameplayTimer.time > walkStartTime + walkNormalMovementTimeout) {
            finishAction(false);
            return;
        }
        // distance and time are optional budgets; null means that limit is not applied.
        if (distance != null) {
            distance = distance - controller.currentSpeed * EvilTimer.gameplayTimer.deltaTime;
        }
        if (time != null) {
            time = time - EvilTimer.gameplayTimer.deltaTime;
        }
        var dir = npcController.target.getDirection(targetOffsetMul, false);
        // Probes the full, unnormalized offset before any success check, so a harmful tile at the
        // destination fails the walk even when a budget has just run out.
        if (controller.getHarmfulTileRpgUnit(controller.myTransform.position + dir) != null) {
            finishAction(false);
            return;
        }
        if (distance != null && distance.Value <= 0f) {
            finishAction(true);
            return;
        }
        if (time != null && time.Value <= 0f) {
            finishAction(true);
            return;
        }
        // The offset is flattened to the ground plane, and a remaining length under 0.05 counts as
        // arrived.
        dir.y = 0f;
        if (dir.magnitude < 0.05f) {
            finishAction(true);
            return;
        }
        dir.Normalize();
        // Tries the direction and then 45, 90 and 135 degrees around the vertical axis, probing
        // 0.2 units ahead; if all four probes find a harmful tile, the NPC does not move this
        // frame.
        for (int i = 0; i < 4; ++i) {
            if (controller.getHarmfulTileRpgUnit(controller.myTransform.position + dir * 0.2f) == null) {
                controller.move(dir.x, dir.z, false, false);
                break;
            } else {
                dir = Quaternion.Euler(0f, 45f, 0f) * dir;
            }
        }
        // Facing follows the target even when the step was turned aside.
        npcController.setDirectionToFaceTarget();
    }

}
