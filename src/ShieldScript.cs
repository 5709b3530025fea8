/*
 * Base for shield perks. Start runs init to pick the effect prefab, rotation and orientation. It
 * then spawns the ShieldEffect, passes it the damage multiplier, parries, radius, source and alpha
 * nest, positions it on a layer marker, and plays the shield effect and sound. Update keeps it
 * positioned. OnDestroy, if the character still exists, deactivates the perk object and clears the
 * health bar's shield status.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract partial class ShieldScript : PerkScript
{
	public int parries;

	public PerkAlphaTweenNest.AlphaTweenPerkInfo alphaInfo;

	public float radius;

	protected virtual void init()
	{
		startingRotation = Quaternion.identity;
		isVertical = false;
		shieldEffectName = "PlayerKnightShield";
	}

	private void Start()
	{
		init();
		characterController = (ObjectController as CharacterController);
		PerkAlphaTweenNest perkAlphaTweenNest = createTween();
		ShieldEffect shieldEffect = SceneManager.Self.NewAddGamePrefab("Prefab_Player/CombatPrefabs/" + shieldEffectName, Vector3.zero, startingRotation).GetComponent<ShieldEffect>();
		shieldEffect.damageMultiplier = damageMultiplier;
		shieldEffect.automaticParries = parries;
		shieldEffect.isVertical = isVertical;
		shieldEffect.radius = radius;
		shieldEffect.source = characterController;
		shieldEffect.alphaInfo = perkAlphaTweenNest;
		// Only the "Mandolin" character renders the shield on the back marker; every other
		// character uses the front marker.
		Transform layerToRenderOn = ((!(characterController.Character.CharacterName != "Mandolin")) ? characterController.characterPrefab.shieldLayerMarkerBack : characterController.characterPrefab.shieldLayerMarker);
		shieldEffect.positionUsingProperties(layerToRenderOn, offsetReferenceTransform);
		characterController.applyGenericShieldEffect(characterController.myTransform.position + new Vector3(0f, 1f, 0f), 0.5f, 1);
		EvilAudioManager.Self.PlaySFX2D("shield-er");
	}

	private void Update()
	{
		updatePosition();
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			setPerkObjectActive(false);
			characterController.healthBar.setShieldSpecial(StatusType.Shield, 0, parries);
		}
	}
}
