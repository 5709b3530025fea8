/*
 * Performs an instant dash. It takes the aim direction (the gizmo for the player, the last look
 * direction for NPCs), plays a sound, and spawns a dust puff on the side it heads toward, mirrored
 * to match. It then moves 2.5 along the direction and finishes at once.
 */
using UnityEngine;

public class CharacterActionDash : CharacterController.Action
{
	protected override void _startAction()
	{
		Vector3 normalized;
		if (controller.characterType == CharacterController.CharacterType.Player)
		{
			normalized = playerController.getGizmoPointedDirection().normalized;
		}
		else
		{
			normalized = npcController.lastLookedDirection;
			normalized.Normalize();
		}
		Vector3 position;
		// An x of exactly zero counts as leftward.
		if (normalized.x > 0f)
		{
			position = controller.characterPrefab.runEffectRight.position + Vector3.forward * 0.05f;
		}
		else
		{
			position = controller.characterPrefab.runEffectLeft.position + Vector3.forward * 0.05f;
		}
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionDash", controller.myTransform, EvilAudioManager.LoopType.NoLoop);
		GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/new_brake_dustpuff", position, Quaternion.Euler(0f, -180f, 0f)).gameObject;
		// num is the absolute x scale, so its sign can be set to face the dash direction.
		float num = gameObject.transform.localScale.x * Mathf.Sign(gameObject.transform.localScale.x);
		if (normalized.x > 0f)
		{
			gameObject.transform.localScale = new Vector3(num, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
		}
		else
		{
			gameObject.transform.localScale = new Vector3(0f - num, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
		}
		controller.move(normalized.x * 2.5f, normalized.z * 2.5f);
		animStateBusy = false;
		actionIsActive = false;
		finishAction();
	}
}
