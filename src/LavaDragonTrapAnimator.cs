/*
 * Sets this trap's single attack animation to last 0.3 seconds and fire 0.1 seconds in.
 */
using UnityEngine;

[LogicEngineClass]
public class LavaDragonTrapAnimator : SingleAttackAnimator{

	protected override void setupAnimParameters (){
		fireAnimationTime = 0.3f;
		fireAnimationFireTime = 0.1f;
	}
}
