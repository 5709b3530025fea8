using System;

/// <summary>
/// A socket probe: the entry or exit of a graph used as a sub-graph. LESubGraph turns every probe
/// of the graph it loads into one of its own sockets, named like the probe. An In probe passes
/// what reaches the sub-graph's socket out of its inoutSocket to the states it is connected to;
/// an Out probe passes what reaches its inoutSocket to the sub-graph's socket, and so to the
/// parent graph. LEVProbe is the same for variables.
/// </summary>
[Serializable]
public class LEProbe : LEGraphElement {
    public LESocketMode mode;
    /// <summary>
    /// Faces into the graph: an Out socket for an In probe, an In socket for an Out probe.
    /// </summary>
    public LESocket inoutSocket;

    public LEProbe(string probeName, LESocketMode _mode) {
        active = false;
        name = probeName;
        mode = _mode;
        inoutSocket = new LESocket();
        inoutSocket.name = probeName;
        inoutSocket.type = LESocketType.Multiple;
        inoutSocket.mode = (_mode == LESocketMode.In) ? LESocketMode.Out : LESocketMode.In;
        inoutSocket.parentElement = this;
    }

    /// <summary>
    /// A value that reaches an Out probe with no sub-graph socket linked to it activates the
    /// probe, which has nothing to do and stops at once.
    /// </summary>
    public override void onActivate() {
        deactivate();
    }

    public override void unload() {
        inoutSocket.disconnect();
    }
}
