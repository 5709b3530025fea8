/*
 * Runs eating of the held object. On start it decides whether the food is good or bad: an
 * onEatingCheck subscriber may decide, otherwise feeding points and element harm decide. It then
 * sets the animator and shows a warning for bad food. Each frame it keeps the held object scaled
 * to the pick point, clears prepareToEat after activationTime, and eats after that plus
 * animationTime, recording a good or bad stat. Losing the object, or a player releasing Eat early,
 * cancels the action.
 */
using UnityEngine;

public class CharacterActionEat : CharacterController.Action
{
	/// <summary>
	/// Subscribers receive the result by reference; leaving it at MustBeManaged hands the decision
	/// to the default check.
	/// </summary>
	public delegate void OnEatingCheck(EatableBehaviour eb, ref EatingCheckResult result);

	public enum EatingCheckResult
	{
		MustBeManaged,
		Good,
		Bad
	}

	private float startTime;

	private float animationTime;

	private int state;

	private Vector3 originalScale;

	private float activationTime = 0.667f;

	private EatingCheckResult currentResult;

	public OnEatingCheck onEatingCheck;

	protected override bool _allowStartAction()
	{
		return controller.hasPickedObject;
	}

	/// <summary>
	/// Eating costs no mana.
	/// </summary>
	protected override int actionManaCost => 0;

	protected override void _startAction()
	{
		originalScale = controller.pickedObject.localScale;
		startTime = EvilTimer.gameplayTimer.time;
		currentResult = EatingCheckResult.MustBeManaged;
		EatingCheckResult result = EatingCheckResult.MustBeManaged;
		EatableBehaviour eb = controller.pickedObjectObjectController.eatableBehaviour;
		if (onEatingCheck != null)
		{
			onEatingCheck(eb, ref result);
		}
		if (result == EatingCheckResult.MustBeManaged)
		{
			// Default rule: the food is Bad only when it has non-zero feedingPoints and its
			// element is harmful to this receiver. Zero-point food is always Good.
			result = ((!(eb.feedingPoints != 0f) || !controller.damageReceiver.isElementEatingHarmful(eb)) ? EatingCheckResult.Good : EatingCheckResult.Bad);
		}
		currentResult = result;
		if (result == EatingCheckResult.Bad)
		{
			controller.anim.SetFloat("EatGoodOrBad", 1f);
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/WarningRed", controller.characterPrefab.flyingNumbers.position + CharacterController.warningDisplacement, GameOptions.quaternionFlipped).gameObject;
			float num = gameObject.transform.localScale.x * Mathf.Sign(gameObject.transform.localScale.x);
			if (controller.isFacingRight())
			{
				gameObject.transform.localScale = new Vector3(num, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
			}
			else
			{
				gameObject.transform.localScale = new Vector3(0f - num, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
			}
			// Bad food waits 0.933 s before the eat step instead of 0.667 s.
			activationTime = 0.933f;
		}
		else
		{
			controller.anim.SetFloat("EatGoodOrBad", 0f);
			activationTime = 0.667f;
		}
		controller.anim.SetBool("prepareToEat", true);
		state = 0;
	}

	protected override void _handleAction()
	{
		if (!controller.hasPickedObject)
		{
			actionIsActive = false;
			animStateBusy = false;
			controller.anim.SetBool("prepareToEat", false);
			return;
		}
		// Multiplies the original scale by the pick point's scale each frame; for example, an
		// original scale of 1 and a pick point scale of 0.5 give 0.5.
		controller.pickedObject.localScale = new Vector3(originalScale.x * controller.characterPrefab.pickedPoint.transform.localScale.x, originalScale.y * controller.characterPrefab.pickedPoint.transform.localScale.y, originalScale.z * controller.characterPrefab.pickedPoint.transform.localScale.z);
		if (EvilTimer.gameplayTimer.time - startTime > activationTime)
		{
			// state makes sure prepareToEat is cleared only once.
			if (state == 0)
			{
				state++;
				controller.anim.SetBool("prepareToEat", false);
			}
			if (EvilTimer.gameplayTimer.time - startTime > activationTime + animationTime)
			{
				controller.eatObject();
				if (currentResult == EatingCheckResult.Good)
				{
					PlayerProfileManager.Self.incrementStat("eatGoodStuff");
				}
				else if (currentResult == EatingCheckResult.Bad)
				{
					PlayerProfileManager.Self.incrementStat("eatBadStuff");
				}
				actionIsActive = false;
				animStateBusy = false;
				finishAction();
			}
		}
		else if (controller.characterType == CharacterController.CharacterType.Player && !playerController.inputPlayer.GetButton("Eat"))
		{
			// Before activation, a player letting go of Eat restores the object's scale and
			// cancels the action.
			controller.pickedObject.localScale = originalScale;
			actionIsActive = false;
			animStateBusy = false;
			controller.anim.SetBool("prepareToEat", false);
		}
	}

	protected override void _resetAction()
	{
		if (controller != null)
		{
			controller.anim.SetBool("prepareToEat", false);
		}
	}
}
