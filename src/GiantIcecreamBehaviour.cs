/*
 * Switches a boss's bullet fire points between single, multiple and top sets, and sweeps the
 * single fire point across an arc on request. Each step is a logic-engine method that reports back
 * through its callback once its change is applied.
 */
using UnityEngine;

[LogicEngineClass]
public class GiantIcecreamBehaviour : MonoBehaviour
{
    public Transform[] singleFirepoint;
    public Transform[] multipleFirepoints;
    public Transform[] topFirepoint;

    public CharacterPrefab characterPrefab;


    /// <summary>
    /// Components are set directly as a quaternion, not as Euler angles.
    /// </summary>
    private Quaternion sweepStart = new Quaternion(0, 90, 0 , 0);

    private Easing currentSweepEasing;
    public float sweepTime;



	void Start()
	{
        characterPrefab = GetComponent<CharacterPrefab>();
	}

	void Update()
	{
        
    }

    #region LogicEngine Calls
    /// <summary>
    /// The fire-point setters replace the prefab's whole fire-point array and then report
    /// "propagate" straight away.
    /// </summary>
    [LogicEngineMethod(null, new string[] { "propagate" })]
    public void setMultipleFirePoints(LEBCallMethod.MessageCallback callback)
    {
        characterPrefab.bulletFirePoints = multipleFirepoints;
        callback.Invoke("propagate", null);
    }

    [LogicEngineMethod(null, new string[] { "propagate" })]
    public void setSingleFirePoint(LEBCallMethod.MessageCallback callback)
    {
        characterPrefab.bulletFirePoints = singleFirepoint;
        // Resets the turn left by a previous sweep so the single point fires straight again.
        characterPrefab.bulletFirePoints[0].localRotation = Quaternion.identity;
        callback.Invoke("propagate", null);
    }

    [LogicEngineMethod(null, new string[] { "propagate" })]
    public void setTopFirePoint(LEBCallMethod.MessageCallback callback)
    {
        characterPrefab.bulletFirePoints = topFirepoint;
        characterPrefab.bulletFirePoints[0].localRotation = Quaternion.identity;
        callback.Invoke("propagate", null);
    }

    [LogicEngineMethod(null, new string[] { "propagate" })]
    public void readyForSweep(LEBCallMethod.MessageCallback callback)
    {
        characterPrefab.bulletFirePoints = singleFirepoint;
        characterPrefab.bulletFirePoints[0].localRotation = sweepStart;
        callback.Invoke("propagate", null);
    }

    [LogicEngineMethod(null, new string[] { "done" })]
    public void startSweeping(LEBCallMethod.MessageCallback callback)
    {
        // Eases an angle from 92 down to -92 over sweepTime along the "LaserSweep" curve, and each
        // value becomes the fire point's local Y rotation.
        Easing.easeFloat(92, -92, sweepTime, EasingType.CustomAnimationCurve, RenderTimerType.DaldaDexplay)
            .setAnimationCurveName("LaserSweep")
			.setOnEasingProgressFloat((Easing es, float val) => {
			try
			{
				// If the owner dies mid-sweep, the fire point is straightened and the easing
				// removed, so no further angles are applied.
				if (characterPrefab.characterController.isDead())
				{
					characterPrefab.bulletFirePoints[0].rotation = Quaternion.identity;
					EasingManager.removeEasing(es);
					return;
				}
			}
			catch
			{
				// Any exception while checking the owner stops the sweep instead of letting it
				// repeat every frame.
				Debug.LogError("Icecream Easing failed!");
				EasingManager.removeEasing(es);
				return;
			}
            characterPrefab.bulletFirePoints[0].localRotation = Quaternion.Euler(0, val, 0);

        }).setOnEasingComplete((es1) =>
        {
            // "done" is reported only when the easing reaches its end.
            callback.Invoke("done", null);
            return;
        });
    }
    #endregion
}
