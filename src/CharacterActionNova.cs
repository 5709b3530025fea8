/*
 * Fires a ring of forward bullets. After the elemental sound and cast effect play, each of the 12
 * directions from getPointsOn3dCirle gets one bullet from every fire point. For example, two fire
 * points give 24 bullets. _initAction copies the item's bullet, damage, stun, perks, tags, element
 * and stop time when an item connector exists.
 */
using System;
using UnityEngine;

public class CharacterActionNova : CharacterActionAnimated
{
	public string bulletName;

	public int impactPower;

	public int stunPower;

	public string onHitPerks;

	public string[] hitTags;

	public int element;

	public float stopTimeInflicted;

	private string gfxElement;

	private string sfxElement;

	protected override void _initAction()
	{
		base._initAction();
		if (this.hasItemConnector)
		{
			this.bulletName = this.itemSpawnBullet;
			this.impactPower = this.itemBaseDamage;
			this.stunPower = this.itemBaseStun;
			this.onHitPerks = this.itemOnHitPerks;
			this.hitTags = this.itemHitTags;
			this.element = this.itemBaseElement;
			this.stopTimeInflicted = this.itemStopTimeInflicted;
		}
		// Resolves the element into sound and effect name parts for activation.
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
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion" + this.sfxElement + "M", base.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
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
		// The loop below uses the same fixed count of 12 as this call.
		Vector3[] pointsOn3dCirle = UtilityMethods.getPointsOn3dCirle(12, 1f, 0f);
		for (int i = 0; i < 12; i++)
		{
			for (int j = 0; j < base.controller.characterPrefab.bulletFirePoints.Length; j++)
			{
				Vector3 position = base.controller.characterPrefab.bulletFirePoints[j].position;
				// Ring bullets are fired with no low flag and no knockback setup.
				ForwardBulletBehaviour.create(this.bulletName, base.controller, position, pointsOn3dCirle[i], this.impactPower, this.stunPower, this.onHitPerks, this.stopTimeInflicted, this.hitTags, 0f, false);
			}
		}
	}
}
