/*
 * Each time the character is stunned, this sets off a medium fire explosion at its position for
 * 20% of its skill power, leaving the character itself out. Start subscribes to onStunned and
 * OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireStunExplosionScript : PerkScript
{
	private float lastExplosion;

	private void Start()
	{
		characterController.onStunned += explodeOnStun;
	}

	private void OnDestroy()
	{
		characterController.onStunned -= explodeOnStun;
	}

	private void explodeOnStun()
	{
		// Stuns less than 0.5 s of gameplay time apart are ignored: a stun at 10.3 after one at
		// 10.0 returns here.
		if (EvilTimer.gameplayTimer.time < lastExplosion + 0.5f)
		{
			return;
		}
		lastExplosion = EvilTimer.gameplayTimer.time;
		int damage = Mathf.RoundToInt(0.2f * characterController.skillPower);
		int stun = 101;
		ExplosionBehaviour explosion = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
		List<ObjectController> ignoredControllers = new List<ObjectController>();
		ignoredControllers.Add(characterController.objectController);
		explosion.setupExplosionParameters(damage, stun, string.Empty, ExplosionBehaviour.AreaOfEffect.Medium, ExplosionBehaviour.ExplosionType.Fire, 5, characterController, characterController.connector.gameUnit, null, ignoredControllers, false);
	}
}
