/*
 * On start, registers this object's GameUnitConnector with the scene manager under "placeholder".
 */
using UnityEngine;







public class PlaceholderBehaviour : MonoBehaviour {

	// Use this for initialization
	public void Start () {
        GameUnitConnector connector = GetComponent<GameUnitConnector>();
        SceneManager.Self.registerGameUnit(connector, "placeholder");
	}

}
