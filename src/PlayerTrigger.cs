/*
 * Watches a box volume each frame for player characters and reports through the callback that
 * detectPlayers stores. "onePlayer" fires when the volume goes from empty to occupied, carrying an
 * INTERACT message with the first player's game unit id. "allPlayers" fires when the count reaches
 * the alive-player count, and never below one. Both outputs fire only on a change, and a locked
 * trigger skips detection entirely.
 */
using UnityEngine;
using System.Collections.Generic;

[LogicEngineClass]
public class PlayerTrigger : MonoBehaviour {

	public BoxCollider myTriggerCollider;

	bool lockState = false;

	LEBCallMethod.MessageCallback myCallback;
	Vector3 overlapPosition;
	Vector3 overlapHalfExtents;

	/// <summary>
	/// Static scratch list shared by every trigger; it is cleared at the start of each scan.
	/// </summary>
	static List<ObjectController> acquiredObjs = new List<ObjectController>();
	List<ObjectController> objects = new List<ObjectController>();
	/// <summary>
	/// Last reported states, so each output fires only when its state changes.
	/// </summary>
	bool _onePlayer;
	bool _allPlayers;

	[LogicEngineMethod(typeof(void), new string[]{"propagate"})]
	public void lockTrigger(LEBCallMethod.MessageCallback callback) {
		lockState = true;
		callback.Invoke("propagate", null);
	}

	[LogicEngineMethod(typeof(void), new string[]{"propagate"})]
	public void unlockTrigger(LEBCallMethod.MessageCallback callback) {
		lockState = false;
		callback.Invoke("propagate", null);
	}

	[LogicEngineMethod(typeof(void), new string[]{"onePlayer", "allPlayers"})]
	public void detectPlayers(LEBCallMethod.MessageCallback _callback) {
		myCallback = _callback;
	}

	void Start() {
		// Half extents of the box collider scaled by the local scale, computed once.
		overlapHalfExtents = myTriggerCollider.size * 0.5f;
		overlapHalfExtents.Scale(transform.localScale);
	}

	void Update() {
		if (GamePlayManager.loadingDelayed) return;
		if (lockState) return;

		// World-space centre of the collider, recomputed each frame so a moving trigger follows
		// its object.
		overlapPosition = transform.position + transform.rotation * myTriggerCollider.center;

		checkTriggeringObjects();
		if (objects.Count > 0) {
			// state change
			if (!_onePlayer) myCallback.Invoke("onePlayer", new MDMessage(objects[0].GetComponent<GameUnitConnector>().gameUnit.getID(), "INTERACT",string.Empty));
			_onePlayer = true;
		} else {
			_onePlayer = false;
		}

		if (BelsalorGameplay.Self != null) {
			// Max with 1 stops a zero alive count from firing allPlayers with nobody inside.
			if (objects.Count >= System.Math.Max(1, BelsalorGameplay.Self.getAlivePlayersNumber())) {
				// state change
				if (!_allPlayers) myCallback.Invoke("allPlayers", null);
				_allPlayers = true;
			} else {
				_allPlayers = false;
			}
		}
	}

	void checkTriggeringObjects() {
		// check if they entered the trigger
		int numTriggered = Physics.OverlapBoxNonAlloc(overlapPosition,
		                                              overlapHalfExtents,
		                                              GameOptions.detectedColliders,
		                                              transform.rotation,
		                                              1 << GameOptions.characterLayer,
		                                              QueryTriggerInteraction.Collide);
		acquiredObjs.Clear();
		for (int i = 0; i < numTriggered; i++) {
			// Colliders are mapped to their root object, which must carry an ObjectController with
			// a Player character controller.
			Transform rootObj = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform);
			if (rootObj != null) {
				ObjectController objCont = rootObj.GetComponent<ObjectController>();
				if (objCont != null && objCont.hasCharacterController  && objCont.characterController.characterType == CharacterController.CharacterType.Player) {
					acquiredObjs.Add(objCont);
				}
			}
		}
		
		// remove eventually missing objects
		for (int i = 0; i < objects.Count; i++) {
			// Players already tracked keep their place and are taken out of the scratch list. What
			// remains there is only new arrivals, and objects[0] stays the earliest player still
			// inside.
			if (acquiredObjs.Contains(objects[i])) {
				acquiredObjs.Remove(objects[i]);
			} else {
				objects.RemoveAt(i);
				// Steps back so the element that shifted into slot i is not skipped.
				i--;
			}
		}
		
		// adding eventually new objects
		for (int i = 0; i < acquiredObjs.Count; i++) {
			objects.Add(acquiredObjs[i]);
		}
	}
}
