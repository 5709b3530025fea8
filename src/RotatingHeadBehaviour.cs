using UnityEngine;

/// <summary>
/// Rotating head behaviour. Starts when NPC sees player. Slowly rise up and rotate to the left if the player isn't seen.
/// </summary>
[LogicEngineClass]
public class RotatingHeadBehaviour : MonoBehaviour {

    /// <summary>
    /// Rotating head gameobject.
    /// </summary>
	public GameObject rotatingHead;
    /// <summary>
    /// Wheter to player was spotted.
    /// </summary>
	private bool turnedState;
    /// <summary>
    /// Interpolation state.
    /// </summary>
    private Easing currentAnimationEasing;

    /// <summary>
    /// Multiplikation factor for time every animation step.
    /// </summary>
    public float timeStep;

    /// <summary>
    /// Rotation angle.
    /// </summary>
    public int rotationAngle;

    /// <summary>
    /// Speed at which the head rotates.
    /// </summary>
    public float rotationTimeMultiplier = 1;

    /// <summary>
    /// How high the head goes.
    /// </summary>
    public float heightDisplacement = 0.07f;

    /// <summary>
    /// Speed at which the head goes up.
    /// </summary>
    public float heightTimeMultiplier = 1;

	/// <summary>
    /// Rotate on or off and call the callback when done based on whether the player was spotted.
	/// </summary>
	/// <param name="callback">Pointer to logic caller when done.</param>
	[LogicEngineMethod(null, new string[] { "onFinished" })]
    public void rotate(LEBCallMethod.MessageCallback callback) {
		// turnedState flips as soon as the chain starts, not when it ends. Both branches lift,
		// turn and lower the head and differ only in the turn's direction.
		if(!turnedState) {
			turnedState = true;
            // Each stage starts from the previous stage's completion. currentAnimationEasing
            // always holds only the stage now running. Stage length is timeStep times its
            // multiplier: with timeStep 0.5, heightTimeMultiplier 1 and rotationTimeMultiplier 2,
            // the stages last 0.5, 1 and 0.5.
            currentAnimationEasing = Easing.easeFloat(0, heightDisplacement, timeStep * heightTimeMultiplier, EasingType.InOutCubic, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingProgressFloat((Easing es, float val) => {
                // The lift moves along local z only and overwrites any x or y offset.
                rotatingHead.transform.localPosition = new Vector3(0, 0, val);
            }).setOnEasingComplete((Easing es) => {
                currentAnimationEasing = Easing.easeFloat(0, rotationAngle, timeStep * rotationTimeMultiplier, EasingType.InOutCubic, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingProgressFloat((Easing es2, float val2) => {
                    // The turn is about local z, from 0 to rotationAngle degrees.
                    rotatingHead.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, val2));
                }).setOnEasingComplete((Easing es2) => {
                    currentAnimationEasing = Easing.easeFloat(heightDisplacement, 0, timeStep * heightTimeMultiplier, EasingType.InOutCubic, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingProgressFloat((Easing es3, float val3) => {
                        rotatingHead.transform.localPosition = new Vector3(0, 0, val3);
                    }).setOnEasingComplete((Easing es3) => {
                        // The callback fires only after the head has been lowered again.
                        callback("onFinished", null);
                    });
                });
            });
		} else {
			turnedState = false;
            currentAnimationEasing = Easing.easeFloat(0, heightDisplacement, timeStep * heightTimeMultiplier, EasingType.InOutCubic, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingProgressFloat((Easing es, float val) => {
                rotatingHead.transform.localPosition = new Vector3(0, 0, val);
            }).setOnEasingComplete((Easing es) => {
                // This turns back from rotationAngle to 0 about local z.
                currentAnimationEasing = Easing.easeFloat(rotationAngle, 0, timeStep * rotationTimeMultiplier, EasingType.InOutCubic, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingProgressFloat((Easing es2, float val2) => {
                    rotatingHead.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, val2));
                }).setOnEasingComplete((Easing es2) => {
                    currentAnimationEasing = Easing.easeFloat(heightDisplacement, 0, timeStep * heightTimeMultiplier, EasingType.InOutCubic, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingProgressFloat((Easing es3, float val3) => {
                        rotatingHead.transform.localPosition = new Vector3(0, 0, val3);
                    }).setOnEasingComplete((Easing es3) => {
                        callback("onFinished", null);
                    });
                });
            });
		}
	}

    /// <summary>
    /// Only the stage held in currentAnimationEasing is removed, which is the one still running.
    /// </summary>
    void OnDestroy() {
        // remove easing on destroy
        EasingManager.removeEasing(currentAnimationEasing);
    }
}
