using System;
using UnityEngine;

/// <summary>
/// A node of a logic graph (state, sub-graph, variable, probe or link). The graph keeps the
/// element under its name; activation, deactivation and messages go through the graph's queue,
/// and processQueue calls the _on* wrappers, which keep the active flag and call the hooks.
/// Saved in .logic files with BinaryFormatter: name, active and parentGraph are stored,
/// activeParam (the value of the running activation) is not.
/// </summary>
[Serializable]
public abstract class LEGraphElement {
    public string name;
    public bool active;
    public LogicEngineGraph parentGraph;
    /// <summary>
    /// The value carried by the activation being processed; set by the graph before _onActivate
    /// and cleared after _onDeactivate.
    /// </summary>
    [NonSerialized] public object activeParam;

    /// <summary>
    /// Queues the activation on the parent graph; it runs on the graph's next processQueue.
    /// </summary>
    public void activate(object param) {
        if (parentGraph == null) {
            Debug.LogError("Graph element without graph: " + name);
            return;
        }
        parentGraph.scheduleActivation(this, param);
    }

    public void deactivate() {
        if (parentGraph == null) {
            Debug.LogError("Graph element without graph: " + name);
            return;
        }
        parentGraph.scheduleDeactivation(this);
    }

    public void _onActivate() {
        active = true;
        onActivate();
    }

    public void _onDeactivate() {
        active = false;
        onDeactivate();
    }

    public void _onMessageReceived(MDMessage message) {
        onMessageReceived(message);
    }

    /// <summary>
    /// Called when the graph is initialized; recycledElement is true when a pooled graph is used
    /// again.
    /// </summary>
    public virtual void init(bool recycledElement = false) {
    }

    /// <summary>
    /// reinitialize also puts back the values the element had when it was loaded.
    /// </summary>
    public virtual void reset(bool reinitialize = false) {
        active = false;
    }

    /// <summary>
    /// Called when the element is removed from its graph.
    /// </summary>
    public virtual void unload() {
    }

    public virtual void onActivate() {
    }

    public virtual void onDeactivate() {
    }

    public virtual void onMessageReceived(MDMessage message) {
    }
}
