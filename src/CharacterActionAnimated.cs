/*
 * Gives actions a timed animation. On start they fire an animator trigger and record the time.
 * Each handled frame then waits activationFrame × 0.033 s before it runs the activation hook,
 * raises onAnimatedActivation and pays the activation price. The action finishes after
 * animationTime unless it is endless. Timing comes from a shared table keyed by name; _initAction
 * picks the entry from the item's configured key or falls back to powerActivation. Subclasses add
 * their behaviour through three empty virtual hooks.
 */
using System;
using System.Collections.Generic;

public class CharacterActionAnimated : CharacterActionWarned
{
	public class CharacterAnimation
	{
		public float animationTime;

		public int activationFrame;

		public string animTrigger;
	}

	/// <summary>
	/// Seconds taken off every table entry's length, so each action ends 0.15 s before its listed
	/// animation length.
	/// </summary>
	private static float animationTimeCutting;

	public static Dictionary<string, CharacterAnimation> characterActionAnimations;

	protected float startTime;

	public float animationTime;

	public float activationFrame;

	public string animTrigger;

	private bool hasShot;

	protected bool endless;

	public CharacterController.Action.OnActionEvent onAnimatedActivation;

	/// <summary>
	/// Builds the table once. For example, offhandBlock lasts 0.5 − 0.15 = 0.35 s and activates
	/// after 0 frames, while powerActivation lasts 0.35 s and activates after 7 × 0.033 = 0.231 s.
	/// </summary>
	static CharacterActionAnimated()
	{
		animationTimeCutting = 0.15f;
		Dictionary<string, CharacterAnimation> dictionary = new Dictionary<string, CharacterAnimation>();
		dictionary.Add("offhandBlock", new CharacterAnimation
		{
			animationTime = 0.5f - animationTimeCutting,
			activationFrame = 0,
			animTrigger = "offhandBlock"
		});
		dictionary.Add("offhandSlam", new CharacterAnimation
		{
			animationTime = 0.433f - animationTimeCutting,
			activationFrame = 3,
			animTrigger = "offhandSlam"
		});
		dictionary.Add("offhandCast", new CharacterAnimation
		{
			animationTime = 0.567f - animationTimeCutting,
			activationFrame = 4,
			animTrigger = "offhandCast"
		});
		dictionary.Add("powerActivation", new CharacterAnimation
		{
			animationTime = 0.5f - animationTimeCutting,
			activationFrame = 7,
			animTrigger = "powerActivation"
		});
		characterActionAnimations = dictionary;
	}

	protected override bool _allowStartAction()
	{
		// Rejects a start when the action would end before it activates, for example animationTime
		// 0.2 with activationFrame 7 (0.231 s).
		if (animationTime < activationFrame * 0.033f)
		{
			UnityEngine.Debug.LogError("Animated action has termination time shorter than activation time!!!");
			return false;
		}
		return true;
	}

	protected override void _initAction()
	{
		// Fills timing only when no trigger is set yet, so values already assigned are kept. A key
		// missing from the table throws KeyNotFoundException.
		if (StringExt.IsNullOrEmpty(animTrigger))
		{
			bool flag = false;
			if (hasItemConnector)
			{
				string item = itemControllerFixedGroup[179].asString;
				if (!StringExt.IsNullOrEmpty(item))
				{
					animationTime = characterActionAnimations[item].animationTime;
					activationFrame = characterActionAnimations[item].activationFrame;
					animTrigger = characterActionAnimations[item].animTrigger;
					flag = true;
				}
			}
			if (!flag)
			{
				animationTime = characterActionAnimations["powerActivation"].animationTime;
				activationFrame = characterActionAnimations["powerActivation"].activationFrame;
				animTrigger = characterActionAnimations["powerActivation"].animTrigger;
			}
		}
	}

	protected override void _startWarnedAction()
	{
		hasShot = false;
		if (controller.hasAnimFlag(CharacterController.AnimationSubsets.Combat))
		{
			controller.anim.SetTrigger(animTrigger);
		}
		startTime = EvilTimer.gameplayTimer.time;
		// Hit reactions stay blocked from the start until the activation frame passes.
		controller.blockHitAnimation = true;
	}

	protected override void _handleWarnedAction()
	{
		// hasShot makes activation run only once per start, even though this method runs every
		// frame.
		if (!hasShot && EvilTimer.gameplayTimer.time - startTime > activationFrame * 0.033f)
		{
			_animatedActionActivation();
			if (onAnimatedActivation != null)
			{
				onAnimatedActivation();
			}
			hasShot = true;
			payActionActivationPrice();
			controller.blockHitAnimation = false;
		}
		// This check also runs in the same frame as activation. Endless actions are not finished
		// by this method.
		if (hasShot && !endless)
		{
			if (EvilTimer.gameplayTimer.time - startTime > animationTime)
			{
				_animatedActionEnding();
				actionIsActive = false;
				animStateBusy = false;
				finishAction();
			}
			else
			{
				_animatedActionHandleBeforeEnd();
			}
		}
	}

	protected virtual void _animatedActionHandleBeforeEnd()
	{
	}

	protected virtual void _animatedActionActivation()
	{
	}

	protected virtual void _animatedActionEnding()
	{
	}
}
