/*
 * Summons one meteor at the caster's position at activation. It uses the item's damage, stun,
 * perks, element, hit tags and area radius. Each spawned bullet is tagged with a tier-specific
 * loot table, and the action finishes within the activation call.
 */
using UnityEngine;

public class CharacterActionCallFireAlly : CharacterActionAnimated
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
		base._initAction();
		if (hasItemConnector)
		{
			element = itemBaseElement;
			meteorPerks = itemOnHitPerks;
			meteorStun = itemBaseStun;
			meteorDamage = itemBaseDamage;
			if (controller.characterType == CharacterController.CharacterType.Player)
			{
				// Player casters use a Player-prefixed bullet name; for example, spawn bullet
				// Meteor becomes PlayerMeteor.
				meteorBulletName = "Player" + itemSpawnBullet;
			}
			else
			{
				meteorBulletName = itemSpawnBullet;
			}
			hittableTags = itemHitTags;
			rainTargetRadius = itemBaseAreaOfEffect;
		}
		CharacterController.Action.getElementalEffects(element, out sfxElement, out gfxElement);
	}

	protected override void _animatedActionActivation()
	{
		// Captured on each activation, so the meteor targets where the caster stands at that
		// moment.
		rainCenter = controller.myTransform.position;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)));
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + sfxElement + "S", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		Vector3 position;
		MeteorRainScript.fireOneMeteor(rainCenter, rainTargetRadius, hittableTags, meteorBulletName, meteorDamage, meteorStun, meteorPerks, controller, onMeteorSpawned, out position);
		animStateBusy = false;
		actionIsActive = false;
		// Finishing here ends the action at activation instead of waiting for animationTime.
		finishAction();
	}

	private void onMeteorSpawned(DroppedBulletBehaviour bullet)
	{
		// A tier-2 item sets the loot table to FireFaceAlly2.
		bullet.onDeathLootTable = "FireFaceAlly" + itemTier.ToString();
	}
}
