/*
 * A cast that plays an elemental sound and wave effect on activation. It then opens every closed
 * internet exit of any ModemInteractionBehaviour root found within 6 units on the default layer,
 * triggers included. _initAction copies the item's stats when an item connector exists, then
 * resolves the element into sound and effect names. With an item connector and spawn bullet, it
 * also drops a zone decal.
 */
using System;
using UnityEngine;

public class CharacterActionModemScan : CharacterActionAnimated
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
		base._initAction();
		if (this.hasItemConnector)
		{
			this.radius = this.itemBaseAreaOfEffect;
			this.impactPower = this.itemBaseDamage;
			this.stunPower = this.itemBaseStun;
			this.onHitPerks = this.itemOnHitPerks;
			this.hitTags = this.itemHitTags;
			this.element = this.itemBaseElement;
		}
		// Fills sfxElement and gfxElement from the element; activation builds asset names from
		// them.
		CharacterController.Action.getElementalEffects(this.element, out this.sfxElement, out this.gfxElement);
	}

	protected override void _animatedActionActivation()
	{
		// The item's own sound wins; otherwise "explosion" + element + "M" plays, and nothing
		// plays if sfxElement is null.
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
			// With no item effect, a flat Cast_wave_ effect for the element spawns just above the
			// ground at a random spin.
			SceneManager.Self.NewAddGamePrefab(string.Concat(new object[]
			{
				"StaticObjects/Effects/Cast_wave_",
				this.gfxElement,
				string.Empty
			}), base.controller.myTransform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null);
		}
		int num = Physics.OverlapSphereNonAlloc(base.controller.myTransform.position, 6f, GameOptions.detectedColliders, 1 << GameOptions.defaultLayer, QueryTriggerInteraction.Collide);
		for (int i = 0; i < num; i++)
		{
			// The component is looked up on the collider's root object, so a hit on any child
			// collider counts.
			Transform rootGameObject = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform);
			ModemInteractionBehaviour component = rootGameObject.GetComponent<ModemInteractionBehaviour>();
			if (component != null && !component.internetExitBehaviour.opened)
			{
				component.internetExitBehaviour.openDoor();
			}
		}
		if (this.hasItemConnector && !this.itemSpawnBullet.IsNullOrEmpty())
		{
			// The decal prefab spawns 3 units above the caster and is bound to it by setupDecal.
			GameObject gameObject = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/" + this.itemSpawnBullet, base.controller.myTransform.position + new Vector3(0f, 3f, 0f), Quaternion.Euler(90f, 0f, (float)UnityEngine.Random.Range(0, 360)), null).gameObject;
			gameObject.GetComponent<StandardZoneDecal>().setupDecal(base.controller);
		}
	}
}
