/*
 * Applies an item effect to the user instantly on start, with no animation timing. It plays a
 * sound and a visual, and deals the item's damage, stun, perks and element to the user as an
 * undodgeable self hit. It also fires the item's animator trigger if there is one, spawns an
 * optional zone decal, and finishes in the same call.
 */
using UnityEngine;

public class CharacterActionInstantSelfEffect : CharacterController.Action
{
	public int impactPower;

	public int stunPower;

	public string onHitPerks;

	public int element;

	private string gfxElement;

	private string sfxElement;

	protected override void _initAction()
	{
		base._initAction();
		// Item values replace the public fields; without an item, the configured fields are used.
		if (hasItemConnector)
		{
			impactPower = itemBaseDamage;
			stunPower = itemBaseStun;
			onHitPerks = itemOnHitPerks;
			element = itemBaseElement;
		}
		CharacterController.Action.getElementalEffects(element, out sfxElement, out gfxElement);
	}

	protected override void _startAction()
	{
		if (!StringExt.IsNullOrEmpty(itemActionSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		else if (sfxElement != null)
		{
			// When no item sound is set, falls back to the element's explosion sound with an S
			// suffix, but only if sfxElement is not null.
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + sfxElement + "S", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		if (!StringExt.IsNullOrEmpty(itemActionGfx))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)));
		}
		DamageDealer.dealGenericDamage(controller.damageReceiver, impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.Self, DamageDealer.HitFlags.CannotBeDodged);
		if (hasItemConnector)
		{
			string text = itemControllerFixedGroup[179].asString;
			if (!StringExt.IsNullOrEmpty(text))
			{
				controller.anim.SetTrigger(text);
			}
			if (!StringExt.IsNullOrEmpty(itemSpawnBullet))
			{
				// Spawned 3 units up with a random spin; the prefab must have a StandardZoneDecal
				// component.
				GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + itemSpawnBullet, controller.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360))).gameObject;
				gameObject.GetComponent<StandardZoneDecal>().setupDecal(controller);
			}
		}
		animStateBusy = false;
		actionIsActive = false;
		finishAction();
	}
}
