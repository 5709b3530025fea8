/*
 * Registers this object's GameUnitConnector with the scene manager under a fixed key on start, and
 * deregisters it on destroy while the manager still exists.
 */
using UnityEngine;

public class LogicEngineDummyBehaviour : MonoBehaviour
{
    GameUnitConnector connector;

    public void Start()
    {
        connector = GetComponent<GameUnitConnector>();

        SceneManager.Self.registerGameUnit(connector, "logicEngineDummy");
    }
    public void OnDestroy()
    {
        if (SceneManager.Self != null)
        {
            SceneManager.Self.deregisterGameUnit(connector, "logicEngineDummy");
        }
    }
}
