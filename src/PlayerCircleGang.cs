using UnityEngine;

/// <summary>
/// The gang circle under a player (CharacterPrefab.playerCircleGang). It can be hit through a
/// DamageReceiver on its own object; when that receiver is about to die, onDeath is raised with the
/// killer.
/// </summary>
public class PlayerCircleGang : MonoBehaviour
{
	public delegate void OnGangDeath(CharacterController killer);

	public event OnGangDeath onDeath;

	private DamageReceiver damageReceiver;

	private void Awake()
	{
		damageReceiver = GetComponent<DamageReceiver>();
		if (damageReceiver != null)
		{
			damageReceiver.onPreDeath += raiseDeath;
		}
	}

	private void raiseDeath(ref int amount, CharacterController trueDealer)
	{
		if (this.onDeath != null)
		{
			this.onDeath(trueDealer);
		}
	}

	private void OnDestroy()
	{
		if (damageReceiver != null)
		{
			damageReceiver.onPreDeath -= raiseDeath;
		}
	}
}
