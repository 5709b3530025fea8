/*
 * Unlocks a horse portal once when a living player comes close. It saves the unlock flags, spawns
 * an effect, plays a sound and updates the unlock stat. If the portal is already unlocked when the
 * scene starts, the component removes itself.
 */
using UnityEngine;

public class HorsePortalUnlock : MonoBehaviour
{
	public string portalUnlockVariable;
	public string additionalUnlockVariable;

	/// <summary>
	/// Destroy(this) removes only this component, not the portal object.
	/// </summary>
	void Start(){
		if(TorletraProfileSavegame.GetSavedBool(portalUnlockVariable))
			Destroy(this);
	}

	public void unlockPortal()
	{
		TorletraProfileSavegame.SetSavedBool(portalUnlockVariable, true);
		// The second flag is optional and is set only when a name is given.
		if (!additionalUnlockVariable.IsNullOrEmpty())
		{
			TorletraProfileSavegame.SetSavedBool(additionalUnlockVariable, true);
		}
		SceneManager.Self.NewAddGamePrefab(
			"StaticObjects/Effects/HorsePortalUnlocked",
			transform.position + Vector3.up * 0.1f, GameOptions.quaternionFlipped);

		EvilAudioManager.Self.PlaySFX("GLOBAL", "OmgGuiOpen");

		PlayerProfileManager.Self.setStat("horseDoorUnlocks", UnlocksManager.obtainedHorsePortals());

		// Removing the component stops Update, so the unlock happens only once.
		Destroy(this);
	}

	void Update()
	{
		foreach (GamePlayManager.PlayerEntity playerEntity in GamePlayManager.Self.playingPlayers)
		{
			// A missing controller ends the whole check for this frame, not just this player.
			if (playerEntity.playerController == null)
				return;

			if (playerEntity.playerController.isDead())
			{
				continue;
			}
			Transform playerTransform = playerEntity.playerController.myTransform;

			// Squared distance under 8, meaning the player is within about 2.83 units.
			if ((playerTransform.position - transform.position).sqrMagnitude < 8)
			{
				unlockPortal();
				break;
			}
		}
	}
}
