/*
 * Super that shows a fixed "N.Y.I." balloon, spawns an air shockwave of radius 1 just above the
 * caster and finishes inside _startAction, with no animation phase and no mana cost of its own.
 */
using UnityEngine;

public class PlayerActionPlaceholderSuper : CharacterController.Action
{
	protected override void _startAction()
	{
		playerController.myTalkBalloon = TalkBalloonBehaviour.create("N.Y.I.", playerController.characterPrefab.flyingNumbers,playerController, 2f);

		GameObject shockwave = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)),null);
		shockwave.GetComponent<ExplosionAreaTween>().setRadius(1f);

		animStateBusy = false;
		actionIsActive = false;
		finishAction(true);
	}
}
