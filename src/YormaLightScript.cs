using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each bullet hit attaches a flashlight to the character, scaled by its size multiplier.
/// </summary>
public class YormaLightScript : PerkScript
{
	private void Start()
	{
		characterController.onHittingTarget += producePortal;
	}

	private void producePortal(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (damageType != DamageDealerTypes.Bullet)
		{
			return;
		}
		GameObject gameObject = SceneManager.Self.NewAddGamePrefab("Prefab_Player/CombatPrefabs/PlayerYormaMediumFlashlight", characterController.myTransform.position, characterController.myTransform.rotation);
		// The light is parented to the character so it turns with it.
		gameObject.transform.parent = characterController.myTransform;
		gameObject.transform.FindChild("light").transform.localScale *= characterController.characterPrefab.sizeMultiplier;
	}

	private void OnDestroy()
	{
		if (characterController != null)
		{
			characterController.onHittingTarget -= producePortal;
		}
	}
}
