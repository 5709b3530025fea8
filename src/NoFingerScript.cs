/*
 * While present, lowers the player's bullets per hit by 3 and narrows the X scale to 70%. On
 * destroy, dividing by 0.7 turns a width of 0.7 back into 1.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class NoFingerScript : PerkScript
{
	private void Start()
	{
		playerController.bulletPerHitModifier += -3;
		Vector3 scale = playerController.myTransform.localScale;
		playerController.myTransform.localScale = new Vector3(scale.x * 0.7f, scale.y, scale.z);
	}

	private void OnDestroy()
	{
		if (!(playerController == null))
		{
			playerController.bulletPerHitModifier -= -3;
			Vector3 scale = playerController.myTransform.localScale;
			playerController.myTransform.localScale = new Vector3(scale.x / 0.7f, scale.y, scale.z);
		}
	}
}
