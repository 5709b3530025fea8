/*
 * Fires one meteor around the caster at activation, then finishes immediately. Stats, hit tags and
 * radius come from the item when there is one, and null is passed as the spawn callback.
 */
using UnityEngine;

public class CharacterActionCallMeteor : CharacterActionAnimated
{
	public Vector3 rainCenter;

	public float rainTargetRadius;

	public string[] hittableTags;

	public string meteorBulletName;

	public int meteorDamage;

	public int meteorStun;

	public string meteorPerks;

	public int element;

	private string gfxElement;

	private string sfxElement;

	protected override void _initAction()
	{
		// The base call fills timing from the item's animation key, or the powerActivation
		// default, before the item stats are copied.
		base._initAction();
		if (hasItemConnector)
		{
			element = itemBaseElement;
			meteorPerks = itemOnHitPerks;
			meteorStun = itemBaseStun;
			meteorDamage = itemBaseDamage;
			if (controller.characterType == CharacterController.CharacterType.Player)
			{
				meteorBulletName = "Player" + itemSpawnBullet;
			}
			else
			{
				meteorBulletName = itemSpawnBullet;
			}
			hittableTags = itemHitTags;
			rainTargetRadius = itemBaseAreaOfEffect;
		}
		// Resolves the element's sound and effect names, which are used for the cast ring and for
		// the explosion sound with the S suffix.
		CharacterController.Action.getElementalEffects(element, out sfxElement, out gfxElement);
	}

	protected override void _animatedActionActivation()
	{
		rainCenter = controller.myTransform.position;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)));
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + sfxElement + "S", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		Vector3 position;
		MeteorRainScript.fireOneMeteor(rainCenter, rainTargetRadius, hittableTags, meteorBulletName, meteorDamage, meteorStun, meteorPerks, controller, null, out position);
		animStateBusy = false;
		actionIsActive = false;
		finishAction();
	}
}
