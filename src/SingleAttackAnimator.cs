/*
 * Base for components whose attack sets the Animator's "attack" trigger and starts two linear
 * 0-to-1 easings, calling back "onFire" after fireAnimationFireTime seconds and "onFinished" after
 * fireAnimationTime seconds (defaults 0.5 and 1). Subclasses may change these times in
 * setupAnimParameters, which Awake calls before Start registers the animator with GamePlayManager.
 * Each attack overwrites the stored easings, so OnDestroy removes only the latest pair before
 * unregistering the animator.
 */
using UnityEngine;

[LogicEngineClass]
public abstract class SingleAttackAnimator : MonoBehaviour {

	public Animator anim;

	protected float fireAnimationTime = 1f;
	protected float fireAnimationFireTime = .5f;

	private Easing currentActivationEasing;
	private Easing currentTerminationEasing;

	abstract protected void setupAnimParameters();

	void Awake() {
		setupAnimParameters();
	}

	// Use this for initialization
	void Start () {
		GamePlayManager.registerAnimator(anim);
	}

	[LogicEngineMethod(null, new string[] { "onFinished", "onFire" })]
	public void attack(LEBCallMethod.MessageCallback callback) {
		anim.SetTrigger("attack");
		currentActivationEasing = Easing.easeFloat(0, 1, fireAnimationFireTime, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingComplete(es => {
			callback("onFire");
		});
		currentTerminationEasing = Easing.easeFloat(0, 1, fireAnimationTime, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingComplete(es =>  {
			callback("onFinished");
		});
	}

    void OnDestroy()
    {
        EasingManager.removeEasing(currentActivationEasing);
        EasingManager.removeEasing(currentTerminationEasing);

        GamePlayManager.unregisterAnimator(anim);
    }

}
