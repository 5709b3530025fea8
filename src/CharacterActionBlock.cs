/*
 * Runs an offhand block. Using the offhandBlock timing, it plays a sound and an effect at
 * activation and applies the item's damage, stun, perks and element to the user itself. It can
 * also spawn a zone decal prefab above the user.
 */
using UnityEngine;

public class CharacterActionBlock : CharacterActionAnimated
{
	public int impactPower;

	public int stunPower;

	public string onHitPerks;

	public int element;

	private string gfxElement;

	private string sfxElement;

	protected override void _initAction()
	{
		// Always uses the offhandBlock timing and skips the base table lookup, so an item's
		// animation key has no effect here.
		animationTime = characterActionAnimations["offhandBlock"].animationTime;
		activationFrame = characterActionAnimations["offhandBlock"].activationFrame;
		animTrigger = characterActionAnimations["offhandBlock"].animTrigger;
		if (hasItemConnector)
		{
			impactPower = itemBaseDamage;
			stunPower = itemBaseStun;
			onHitPerks = itemOnHitPerks;
			element = itemBaseElement;
		}
		CharacterController.Action.getElementalEffects(element, out sfxElement, out gfxElement);
		// The element's sound name is replaced here, so only gfxElement from the lookup is used.
		sfxElement = "ActionBlock";
	}

	protected override void _startWarnedAction()
	{
		base._startWarnedAction();
	}

	protected override void _animatedActionActivation()
	{
		if (!StringExt.IsNullOrEmpty(itemActionSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		else if (sfxElement != null)
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", sfxElement, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		if (!StringExt.IsNullOrEmpty(itemActionGfx))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)));
		}
		// Hits the user's own receiver with an undodgeable self hit, which applies onHitPerks to
		// the blocker.
		DamageDealer.dealGenericDamage(controller.damageReceiver, impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.Self, DamageDealer.HitFlags.CannotBeDodged);
		if (hasItemConnector && !StringExt.IsNullOrEmpty(itemSpawnBullet))
		{
			// Spawned 3 units above the user with a random spin. The prefab must carry a
			// StandardZoneDecal, or GetComponent returns null and setupDecal throws.
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + itemSpawnBullet, controller.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360))).gameObject;
			gameObject.GetComponent<StandardZoneDecal>().setupDecal(controller);
		}
	}

	protected override void _resetAction()
	{
		base._resetAction();
	}
}
