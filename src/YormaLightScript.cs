using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each bullet hit attaches a flashlight to the mesh, scaled by skipMultiplier.
/// </summary>
public class YormaLightScript : PerkScript
{
	private void Start()
	{
		characterController.bulletHit += producePortal;
	}

	private void producePortal(float angle, DamageReceiver receiver)
	{
		GameObject gameObject = SceneManager.Self.NewAddGamePrefab("Prefab_Player/CombatPrefabs/PlayerYormaMediumFlashlight", characterController.myTransform.position, characterController.characterPrefab.mySkiShoMeshHolder.myTransform.rotation);
		// The light is parented to the mesh so it turns with the character.
		gameObject.transform.parent = characterController.characterPrefab.mySkiShoMeshHolder.myTransform;
		gameObject.transform.FindChild("light").transform.localScale *= characterController.skipMultiplier;
	}

	private void OnDestroy()
	{
		if (characterController != null)
		{
			characterController.bulletHit -= producePortal;
		}
	}
}
