using System;
using UnityEngine;

/// <summary>
/// A link to the logic graph of another game unit of the scene, found by its rpgUnitId (the unit's
/// logic id; ScenePrefab prefixes it with the prefab's id). A value that reaches its inSocket
/// activates the state of the same name in the linked unit's graph, with the same value, and the
/// link stops at once.
/// </summary>
[Serializable]
public class LELinkGraph : LEGraphElement {
    public string rpgUnitId;
    public LESocket inSocket;

    public LELinkGraph(string linkName, string _rpgUnitId) {
        active = false;
        name = linkName;
        rpgUnitId = _rpgUnitId;
        inSocket = new LESocket();
        inSocket.mode = LESocketMode.In;
        inSocket.type = LESocketType.Multiple;
        inSocket.name = linkName;
        inSocket.parentElement = this;
    }

    public override void onActivate() {
        LogicEngineGraph linked = linkedGraph();
        if (linked != null) {
            LEState state = linked.findStateByName(name);
            if (state != null)
                linked.scheduleActivation(state, activeParam);
            else
                Debug.LogError("LELinkGraph: state " + name + " not found in the graph of " + rpgUnitId);
        }
        deactivate();
    }

    LogicEngineGraph linkedGraph() {
        if (SceneManager.Self == null)
            return null;

        GameUnit unit = SceneManager.Self.getRpgUnit(rpgUnitId);
        if (unit == null || unit.connector == null || !unit.connector.hasEngine) {
            Debug.LogError("LELinkGraph: no logic graph for " + rpgUnitId);
            return null;
        }
        return unit.connector.logicGraph;
    }

    public override void unload() {
        inSocket.disconnect();
    }
}
