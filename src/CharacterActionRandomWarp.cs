/*
 * Teleports the caster to a valid point 1.5 to 3 units around a centre, with an ice wave and sound
 * at the start and an ice wave at the end. Players warp around their own position; other
 * characters use warpCenter as it is set on the action.
 */
using System;
using UnityEngine;

public class CharacterActionRandomWarp : CharacterActionAnimated
{
	public Vector3 warpCenter;

	public float warpTargetRadiusMin = 1.5f;

	public float warpTargetRadiusMax = 3f;

	protected override void _initAction()
	{
		base._initAction();
	}

	protected override void _animatedActionActivation()
	{
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Ice", base.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionIceS", base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		if (base.controller.characterType == CharacterController.CharacterType.Player)
		{
			this.warpCenter = base.controller.myTransform.position;
		}
		// getValidPositionAroundTarget gets the centre and the min/max radius; the transform is
		// moved directly.
		base.controller.myTransform.position = this.getValidPositionAroundTarget(this.warpCenter, this.warpTargetRadiusMin, this.warpTargetRadiusMax);
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Ice", base.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
		// Ends the action at once, in the activation frame.
		base.finishAction(true);
	}
}
