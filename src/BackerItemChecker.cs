/*
 * Marks backer-tagged items whose unlock flag is not yet saved by playing a particle effect.
 * unlockBackerItem saves the flag and raises a static event. Each waiting checker compares the
 * name it received, stops emitting, unsubscribes and updates the museum unlock stat.
 */
using UnityEngine;

public class BackerItemChecker : MonoBehaviour {

	public enum ItemType {
		Throwable,
		Equipment
	}
	public ItemType itemType;

	private delegate void BackerItemUnlockEvent(string itemUnlockedName);
	private static event BackerItemUnlockEvent backerItemUnlockEvent;
	
	ParticleSystem particle;
	string variableName;
	bool delegateRegistered;

	void Start () {
		// In an arena the checker does nothing: no particles and no subscription.
		if(ArenaGameplay.Self != null) {
			return;
		}


		GameUnitConnector connector = transform.parent.GetComponent<GameUnitConnector>();
		if(!connector.gameUnit.isTagged("backer")) {
			// Not a backer item
			return;
        }

        variableName = connector[2][19 ].asString;
		
        // Items that are already unlocked keep no effect and no subscription.
        if(TorletraProfileSavegame.GetSavedBool(variableName)){
			return;
		}

		particle = GetComponent<ParticleSystem>();
		particle.Play();

		// Marks that this instance is subscribed, so OnDestroy removes it from the static event
		// only when it was added.
		delegateRegistered = true;
		backerItemUnlockEvent += checkBackerItemUnlock;
	}

    public static bool unlockBackerItem(string itemUnlockedName)
    {
        if (TorletraProfileSavegame.GetSavedBool(itemUnlockedName))
        {
            // A repeated unlock returns false and does not raise the event, so listeners react
            // only to the first unlock.
            return false;
        }
        TorletraProfileSavegame.SetSavedBool(itemUnlockedName, true);

        if(backerItemUnlockEvent!=null) {
			backerItemUnlockEvent(itemUnlockedName);
		}
        return true;
    }

	void checkBackerItemUnlock(string itemUnlockedName) {
		if(itemUnlockedName == variableName) {
			delegateRegistered = false;
			backerItemUnlockEvent -= checkBackerItemUnlock;
			// StopEmitting lets particles already alive finish instead of vanishing.
			particle.Stop(true,ParticleSystemStopBehavior.StopEmitting);
			PlayerProfileManager.Self.setStat("museumUnlocks",MuseumManager.getUnlockedItemsNumber());
		}
	}

	void OnDestroy() {
		if(delegateRegistered) {
			delegateRegistered = false;
			backerItemUnlockEvent -= checkBackerItemUnlock;
		}
	}
}
