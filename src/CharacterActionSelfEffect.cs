/*
 * Applies the action's damage, stun, perks and element to the caster, with sound and effect, and
 * can drop a zone decal. Item stats replace the public fields when an item connector exists. The
 * element's sound uses the "S" suffix instead of the "M" used by the area casts.
 */
using System;
using UnityEngine;

public class CharacterActionSelfEffect : CharacterActionAnimated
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
		if (this.hasItemConnector)
		{
			this.impactPower = this.itemBaseDamage;
			this.stunPower = this.itemBaseStun;
			this.onHitPerks = this.itemOnHitPerks;
			this.element = this.itemBaseElement;
		}
		CharacterController.Action.getElementalEffects(this.element, out this.sfxElement, out this.gfxElement);
	}

	protected override void _animatedActionActivation()
	{
		if (!this.itemActionSfx.IsNullOrEmpty())
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", this.itemActionSfx, base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		else if (this.sfxElement != null)
		{
			// The item sound is used first; otherwise the element's "S" explosion sound plays, and
			// none plays if sfxElement is null.
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + this.sfxElement + "S", base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		}
		if (!this.itemActionGfx.IsNullOrEmpty())
		{
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + this.itemActionGfx, base.controller.myTransform.position + Vector3.forward * 0.2f, Quaternion.identity, null);
		}
		else
		{
			SceneManager.Self.NewAddGamePrefab(string.Concat(new object[]
			{
				"StaticObjects/Effects/Cast_wave_",
				this.gfxElement,
				string.Empty
			}), base.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
		}
		// The caster's own damage receiver is hit as a Self source; it cannot be dodged.
		DamageDealer.dealGenericDamage(base.controller.damageReceiver, this.impactPower, this.stunPower, this.onHitPerks, this.element, base.controller, base.controller.connector.gameUnit, DamageDealerTypes.Self, DamageDealer.HitFlags.CannotBeDodged, 0f);
		if (this.hasItemConnector && !this.itemSpawnBullet.IsNullOrEmpty())
		{
			// The decal spawns 3 units above the caster and is bound to it.
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + this.itemSpawnBullet, base.controller.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).gameObject;
			gameObject.GetComponent<StandardZoneDecal>().setupDecal(base.controller);
		}
	}
}
