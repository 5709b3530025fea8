/*
 * Delays an action by a warning countdown and shows a red warning effect, then hands control to
 * the subclass hooks. _startAction either arms the countdown or, with no warning time, starts the
 * warned action immediately. _handleAction runs each frame: it spawns the warning effect once,
 * counts down on the gameplay timer, and when the count runs out starts the action, raises
 * onWarnedActionStart and pays the activation price. After that, each frame goes to
 * _handleWarnedAction.
 */
using UnityEngine;
using System;

public class CharacterActionWarned : CharacterController.Action {
	
	/// <summary>
	/// Set false when a countdown is armed so that the warning effect spawns only once, on the
	/// first handled frame.
	/// </summary>
	private bool hasWarned;
	public float warningTime;
	/// <summary>
	/// Scaled warning time remaining. While it is above zero, the action is still in its warning
	/// phase.
	/// </summary>
	private float currentWarningTime;
    
    /// <summary>
    /// Raised right after _startWarnedAction on both the immediate path and the countdown path.
    /// </summary>
    public OnActionEvent onWarnedActionStart;
	
	protected override void _startAction () {
		
		if (warningTime > 0f) {
			// The options multiplier scales the delay: warningTime 1.5 with a multiplier of 0.5
			// gives 0.75 seconds.
			currentWarningTime = warningTime * GameOptions.Self.warningTimeScaleMultiplier;
			hasWarned = false;
			
			if (controller.characterType != CharacterController.CharacterType.Player) {
				// Only NPCs turn to face their target before the warning. The player's facing is
				// left as it is.
				npcController.setDirectionToFaceTarget();
			}
			
		} else {
			
			// With no warning, hasWarned is true and the timer is zero, so _handleAction goes
			// straight to _handleWarnedAction.
			currentWarningTime = 0f;
			hasWarned = true;
			_startWarnedAction();
            if (onWarnedActionStart != null) {
                onWarnedActionStart();
            }
		}
		
	}
	
	protected override void _handleAction () {
		
		if (currentWarningTime > 0f) {
			
			if (!hasWarned) {
				hasWarned = true;
			
				var wrngScale = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/particle_red_warning" , controller.characterPrefab.flyingNumbers.position + CharacterController.warningDisplacement, GameOptions.quaternionFlipped).gameObject;
				
				// Multiplying x by its own sign gives its absolute value, so the flip below starts
				// from a positive width whatever the prefab's scale.
				var localScale = wrngScale.transform.localScale.x * Mathf.Sign(wrngScale.transform.localScale.x);
                if (controller.isFacingRight()) {
                    wrngScale.transform.localScale = new Vector3(localScale, wrngScale.transform.localScale.y, wrngScale.transform.localScale.z);
                } else {
                    // A negative x scale mirrors the warning to match a character facing left.
                    wrngScale.transform.localScale = new Vector3(-localScale, wrngScale.transform.localScale.y, wrngScale.transform.localScale.z);
                }
			}
			
			// The gameplay timer's deltaTime drives the countdown.
			currentWarningTime -= EvilTimer.gameplayTimer.deltaTime;
			if (currentWarningTime <= 0f) {
				// On the frame the countdown ends, only the start hook and the event run.
				// _handleWarnedAction first runs on the next frame.
				_startWarnedAction();
                if (onWarnedActionStart != null) {
                    onWarnedActionStart();
                }

				
				payActionActivationPrice();
			} else {
				// Runs each frame while the countdown is still positive.
				_handleWarnedActionBeforeWarning();
			}
			
		} else {
			_handleWarnedAction();
		}
	}
	
	
	
	protected virtual void _startWarnedAction () {}
	protected virtual void _handleWarnedAction () {}
	protected virtual void _handleWarnedActionBeforeWarning () {}
}
