/*
 * Component for a placed prefab. It stores the prefab's file name in scene save data and, on scene
 * load, loads that prefab under itself. It then rewrites the game-unit references in the loaded
 * children's logic graphs, prefixing each with the owning unit's logic id plus a dot so it
 * resolves inside this instance. resetGraph is hooked into each graph's additionalReset and strips
 * that prefix again. The prefix field links the two steps, so OnSceneLoaded must set it before any
 * reset runs.
 */
using UnityEngine;
using System;

public class ScenePrefab : MonoBehaviour {
    public string filename;
    /// <summary>
    /// Set in OnSceneLoaded and read by resetGraph to know how many characters to strip.
    /// </summary>
    string prefix;

    public void OnSaveScene(SavedataProperties properties) {
        properties.setString("filename", this.filename);
    }

    public void OnLoadScene(SavedataProperties properties) {
        // A save without the key leaves filename null.
        this.filename = properties.getString("filename", null);
    }
    
    public void OnSceneLoaded() {
        CodeTimer.Start ("LOAD: Scene Prefabs On Load", true);
        // On a network client nothing is loaded and no references are rewritten.
        if (NetworkGame.mode == NetworkGame.Mode.client) {
            return;
        }
        // The owning unit's logic id, for example "door1". It is kept in the field so the load
        // callback and later resets use the same value.
        prefix = this.GetComponent<GameUnitConnector>().gameUnit.gameUnitLogicID;

        // The prefab loads as children of this object. The callback walks each direct child, and
        // parseChild then recurses through all descendants.
        SceneManager.Self.LoadImmediate("Prefabs/"+this.filename, this.gameObject, prefix, (SceneManager.OnLoadProgress onLoadProgress) => {
            foreach (Transform child in this.transform) {
                parseChild(prefix, child);
            }

        });
        CodeTimer.Stop ("LOAD: Scene Prefabs On Load");
    }

    /// <summary>
    /// Recursive. For each GameUnitConnector found, it recalculates stats and, if there is a logic
    /// graph, rewrites its game-unit references: with prefix "door1", "lever" becomes
    /// "door1.lever". Children are visited whether or not the node had a connector.
    /// </summary>
    void parseChild(string parentID, Transform child) {
        GameUnitConnector connector = child.GetComponent<GameUnitConnector>();
        if (connector != null) {
            connector.gameUnit.rpgUnit.calculateStats();
            if (connector.logicGraph != null) {
                // Registering resetGraph here lets a graph reset restore the unprefixed ids.
                connector.logicGraph.additionalReset = this.resetGraph;
                foreach (LEGraphElement element in connector.logicGraph.graphElements.Values) {
                    // These are exact type checks, so subclasses of LELinkGraph, LEState and
                    // LESubGraph are not rewritten; only the LEVariable check also matches
                    // subclasses.
                    if (element.GetType() == typeof(LELinkGraph)) {
                        LELinkGraph link = (LELinkGraph)element;
                        // parentID is passed down unchanged, so descendants at every depth get the
                        // top unit's id, not their own parent's.
                        link.rpgUnitId = parentID+"."+link.rpgUnitId;
                    }
                    if (element.GetType() == typeof(LEState)) {
                        LEState state = (LEState)element;
                        foreach (LEBlock block in state.blocks) {
                            foreach (LEBProperty property in block.properties.Values) {
                                if (property.propertyType == LEBlockPropertyType.PTGameUnit) {
                                    property.stringValue = parentID+"."+property.stringValue;
                                }
                            }
                        }
                    }
                    if (element.GetType () == typeof(LEVariable) || element.GetType ().IsSubclassOf(typeof(LEVariable))) {
                        LEVariable variable = (LEVariable)element;
                        foreach (LEBProperty property in variable.properties.Values) {
                            if (property.propertyType == LEBlockPropertyType.PTGameUnit) {
                                property.stringValue = parentID+"."+property.stringValue;
                            }
                        }
                    }
                    if (element.GetType() == typeof(LESubGraph)) {
                        LESubGraph subGraph = (LESubGraph)element;
                        foreach (LEBProperty property in subGraph.loadedExposedProperties) {
                            if (property.propertyType == LEBlockPropertyType.PTGameUnit) {
                                property.stringValue = parentID+"."+property.stringValue;
                            }
                        }
                    }
                }
            }
        }

        foreach (Transform transform in child) {
            parseChild(parentID, transform);
        }
    }

    /// <summary>
    /// Strips the prefix that parseChild added: with the prefix "door1", "door1.lever" gives "lever"
    /// and "door1.a.b" gives "a.b".
    /// </summary>
    void resetGraph(LogicEngineGraph logicGraph) {
        // The +1 covers the dot separator. Every id must still carry the prefix, because Substring
        // throws on a string shorter than prefixLength.
        int prefixLength = prefix.Length + 1;
        foreach (LEGraphElement element in logicGraph.graphElements.Values) {
            if (element.GetType() == typeof(LELinkGraph)) {
                LELinkGraph link = (LELinkGraph)element;
                link.rpgUnitId = link.rpgUnitId.Substring(prefixLength);
            }
            if (element.GetType() == typeof(LEState)) {
                LEState state = (LEState)element;
                foreach (LEBlock block in state.blocks) {
                    foreach (LEBProperty property in block.properties.Values) {
                        if (property.propertyType == LEBlockPropertyType.PTGameUnit) {
                            property.stringValue = property.stringValue.Substring(prefixLength);
                        }
                    }
                }
            }
            if (element.GetType () == typeof(LEVariable) || element.GetType ().IsSubclassOf(typeof(LEVariable))) {
                LEVariable variable = (LEVariable)element;
                foreach (LEBProperty property in variable.properties.Values) {
                    if (property.propertyType == LEBlockPropertyType.PTGameUnit) {
                        property.stringValue = property.stringValue.Substring(prefixLength);
                    }
                }
            }
            if (element.GetType() == typeof(LESubGraph)) {
                LESubGraph subGraph = (LESubGraph)element;
                foreach (LEBProperty property in subGraph.loadedExposedProperties) {
                    if (property.propertyType == LEBlockPropertyType.PTGameUnit) {
                        property.stringValue = property.stringValue.Substring(prefixLength);
                    }
                }
            }
        }
    }
}
