/*
 * Only exposes a public Transform array set in the inspector; it has no logic.
 */
using UnityEngine;

public class UnifiedSpawnPointBehaviour : MonoBehaviour {

	public Transform[] positions;

}
