/*
 * Makes a pooled object react to damage once it has a DamageReceiver. Any hit with positive damage
 * either fires its GenericTrap, passing the dealer, or sends "TRIGGERED" to the NPC's game unit.
 */
using UnityEngine;

public class TriggerableTrap : MonoBehaviour {

	bool initDone;

	void Start () {
		
		PooledObjectControllerBehaviour poc = GetComponent<PooledObjectControllerBehaviour>();
		poc.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);

	}
	
	void onObjectActivated(PooledObjectControllerBehaviour myself) {
		// Clearing the flag makes Update run init again after each activation from the pool.
		initDone = false;		
	}

	void init(){

		GenericTrap gt = GetComponent<GenericTrap>();
		if (gt!=null){
			GetComponent<DamageReceiver>().onAnyHit += delegate(int baseDamage, CharacterController trueDealer) {
				if (baseDamage>0)
					gt.externalTriggerTrap(trueDealer);
			};
		}else {
			NPCController npcc = GetComponent<NPCController>();			
			GetComponent<DamageReceiver>().onAnyHit += delegate(int baseDamage, CharacterController trueDealer) {
				if (baseDamage>0)
					MessageDispatcher.Self.sendMessage(-1,npcc.connector.gameUnit.getID(),"TRIGGERED",string.Empty);

			};

		}

	}

	void Update () {
	
		if (!initDone && GetComponent<DamageReceiver>()!=null){
			initDone = true;
			init();
		}

	}
}
