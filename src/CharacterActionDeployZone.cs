/*
 * At activation, plays a sound and an effect, then asks DamageDealer for receivers within radius
 * that match hitTags. It applies the item's damage, stun, perks and element to each one as
 * undodgeable area damage, with optional knockback. It can then spawn a zone decal above the
 * caster.
 */
using UnityEngine;

public class CharacterActionDeployZone : CharacterActionAnimated
{
	public float radius;

	public int impactPower;

	public int stunPower;

	public string onHitPerks;

	public string[] hitTags;

	public int element;

	private string gfxElement;

	private string sfxElement;

	protected override void _initAction()
	{
		// The base call fills the animation timing first; item values then replace the public
		// field values.
		base._initAction();
		if (hasItemConnector)
		{
			radius = itemBaseAreaOfEffect;
			impactPower = itemBaseDamage;
			stunPower = itemBaseStun;
			onHitPerks = itemOnHitPerks;
			hitTags = itemHitTags;
			element = itemBaseElement;
		}
		CharacterController.Action.getElementalEffects(element, out sfxElement, out gfxElement);
	}

	protected override void _animatedActionActivation()
	{
		// A sound or effect set on the item takes priority over the element's explosion sound (M
		// variant) and its cast ring.
		if (!StringExt.IsNullOrEmpty(itemActionSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", itemActionSfx, controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		else if (sfxElement != null)
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + sfxElement + "M", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		if (!StringExt.IsNullOrEmpty(itemActionGfx))
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + itemActionGfx, controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity);
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_" + gfxElement, controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360)));
		}
		DamageDealer.getDamageReceiversInArea(controller.myTransform.position, radius, hitTags, inflictEffect);
		if (hasItemConnector && !StringExt.IsNullOrEmpty(itemSpawnBullet))
		{
			// The spawned prefab needs a StandardZoneDecal component; otherwise setupDecal is
			// called on a null reference.
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + itemSpawnBullet, controller.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, Random.Range(0, 360))).gameObject;
			gameObject.GetComponent<StandardZoneDecal>().setupDecal(controller);
		}
	}

	private void inflictEffect(DamageReceiver dr)
	{
		DamageOutcome damageOutcome = DamageDealer.dealGenericDamage(dr, impactPower, stunPower, onHitPerks, element, controller, controller.connector.gameUnit, DamageDealerTypes.AreaEffect, DamageDealer.HitFlags.CannotBeDodged, itemStopTimeInflicted);
		if (itemKnockback > 0f && DamageReceiver.hasInflictedDamage(damageOutcome))
		{
			Vector3 vector = dr.transform.position - controller.myTransform.position;
			// The offset is not normalized, so force grows with distance: a target 2 units away
			// with itemKnockback 3 gets a force of magnitude 6.
			dr.characterController.knockForce = vector * itemKnockback;
		}
	}
}
