/*
 * Moves the character in a straight line from its start position to endPoint, adding a vertical
 * arc from the "NPCJump" easing curve. Progress grows with time times the character's speed,
 * divided by distance.
 */
using UnityEngine;

public class NpcActionDash : CharacterController.Action {
    public float distance;
    Vector3? endPoint;
    Vector3 startPoint;
    float startTime;

    string jumpDirection;
    Vector3 target;
    protected override void _startAction()
    {
        startPoint = controller.myTransform.position;
        startTime = EvilTimer.gameplayTimer.time;


        controller.anim.SetBool("jump", true);
    }

    protected override void _handleAction()
    {

        float unitTime = EvilTimer.gameplayTimer.time - startTime;
        // Progress is elapsed time * currentSpeed / distance, clamped to 0..1. For example, with
        // distance 6 and speed 3, the jump completes after 2 seconds.
        unitTime *= (1f / distance) * controller.currentSpeed;
        unitTime = Mathf.Clamp01(unitTime);
        float jumpOffset = EasingManager.Self.customCurvesDict["NPCJump"].Evaluate(unitTime);
        controller.myTransform.position = Vector3.Lerp(startPoint, endPoint.Value, unitTime) + (Vector3.up * jumpOffset);

        Vector3 lookDirection = endPoint.Value - startPoint;
        controller.setLookDirection(lookDirection.x);


        // The jump animation flag is dropped at 60% progress, before the landing.
        if (unitTime >= 0.6f)
        {
            controller.anim.SetBool("jump", false);
        }

        // The clamp makes exactly 1 reachable, so the action ends on the first frame at or past
        // full progress.
        if (unitTime == 1)
        {
            finishAction();
        }
    }

    protected override void _resetAction()
    {
        controller.anim.SetBool("jump", false);
    }

}
