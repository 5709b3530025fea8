/*
 * Graph element that wraps a separately loaded logic graph and shows the inner probes as sockets
 * and variables on itself. refresh can reload the inner graph from file, then rebuilds the in and
 * out socket and variable lists from the inner LEProbe and LEVProbe elements. It reuses old
 * objects by name so that outer connections survive, copies saved exposed property values inward,
 * disconnects the old objects that no probe claimed, and schedules its own activation in the
 * parent graph. Messages go to the inner graph, which stays paused until resume is called.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class LESubGraph : LEGraphElement, ISerializable {

	public string fileName;
	public LogicEngineGraph myGraph;
	public List<LESocket> inSockets;
	public List<LESocket> outSockets;
	[NonSerialized]
	public List<LEVInternalLink> inVariables;
	public List<LEVExternalLink> outVariables;
	
	/// <summary>
	/// Scratch lists used only inside refresh to match rebuilt sockets and variables by name.
	/// </summary>
	private List<LESocket> oldSockets;
	private List<LEVInternalLink> oldInVariables;
	private List<LEVExternalLink> oldOutVariables;
	[NonSerialized]
	private bool paused = true;	// sotto grafi pausati all'inizio se non connessi a game unit
	
	/// <summary>
	/// Exposed property values read during deserialization, copied by name onto the inner graph's
	/// properties in refresh.
	/// </summary>
	public List<LEBProperty> loadedExposedProperties;

	public LESubGraph(string _path, string _name) {
		inSockets = new List<LESocket>();
		outSockets = new List<LESocket>();
		inVariables = new List<LEVInternalLink>();
		outVariables = new List<LEVExternalLink>();
		name = _name;
		fileName = _path;
		myGraph = new LogicEngineGraph();
	}

	public LESubGraph(SerializationInfo info, StreamingContext ctxt) {
		active = (Boolean)info.GetValue("active", typeof(Boolean));
		name = (String)info.GetValue("name", typeof(String));
		parentGraph = (LogicEngineGraph)info.GetValue("parentGraph", typeof(LogicEngineGraph));
		fileName = (String)info.GetValue("filename", typeof(String));
		inSockets = (List<LESocket>)info.GetValue("inSockets", typeof(List<LESocket>));
		outSockets = (List<LESocket>)info.GetValue("outSockets", typeof(List<LESocket>));
		try {
			loadedExposedProperties = (List<LEBProperty>)info.GetValue("exposedProperties", typeof(List<LEBProperty>));
		}
		catch(Exception e) {
			loadedExposedProperties = null;
		}
		// add external and internal links (for retrocompatibility)
		try {
			outVariables = (List<LEVExternalLink>)info.GetValue("outVariables", typeof(List<LEVExternalLink>));
		}
		catch {
			outVariables = new List<LEVExternalLink>();
		}
		try {
			inVariables = (List<LEVInternalLink>)info.GetValue("inVariables", typeof(List<LEVInternalLink>));
		}
		catch {
			inVariables = new List<LEVInternalLink>();
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("active", active);
		info.AddValue("name", name);
		info.AddValue("parentGraph", parentGraph);
		info.AddValue("filename", fileName);
		info.AddValue("inSockets", inSockets);
		info.AddValue("outSockets", outSockets);
		// Saves the inner graph's current exposed properties, which the constructor reads back
		// into loadedExposedProperties.
		info.AddValue("exposedProperties", myGraph.exposedProperties, typeof(List<LEBProperty>));		
		info.AddValue("outVariables", outVariables);
		info.AddValue("inVariables", inVariables);
	}

	// serializzazione binaria del grafo associato
	public void loadFromFile(string _fileName) {
		// Needs parentGraph to be set, because its engine is handed to the loaded graph. The new
		// graph is resumed only if this element has already been resumed.
		myGraph = LogicEngineGraph.loadFromFile(_fileName, parentGraph.myEngine);
		if(!paused) {
			myGraph.resume();
		}
	}

	public void resume() {
		// Clearing paused first means any later load also resumes its graph.
		paused = false;
		if(myGraph != null) {
			myGraph.resume();
		}
	}

	public void processQueue(bool disableOptimization) {
		if(myGraph != null) {
			myGraph.processQueue(disableOptimization);
		}
	}

	public void load() {
		// ricarica il grafo da file
		loadFromFile(fileName);
	}

	public override void init (bool recycledElement = false) {
		refresh (true, recycledElement);
	}

	public void refresh(bool reloadFromFile, bool recycledElement = false) {
		
		// A recycled element always reloads, whatever the caller asked for.
		if(recycledElement) {
			reloadFromFile = true;
		}

		// The current sockets and variables move into the old lists, and new empty lists replace
		// them. The getOld helpers take matches out of the old lists, so only unclaimed objects
		// are left for the disconnect step below.
		oldSockets = new List<LESocket>();
		oldSockets.AddRange(inSockets);
		oldSockets.AddRange(outSockets);
		inSockets = new List<LESocket>();
		outSockets = new List<LESocket>();
		
		oldOutVariables = new List<LEVExternalLink>();
		oldOutVariables.AddRange(outVariables);
		oldInVariables = new List<LEVInternalLink>();
		oldInVariables.AddRange(inVariables);
		inVariables = new List<LEVInternalLink>();
		outVariables = new List<LEVExternalLink>();

		if(reloadFromFile)
			loadFromFile(fileName);
		
		foreach (KeyValuePair<string, LEGraphElement> elem_pair in myGraph.graphElements) {
			if(elem_pair.Value is LEProbe) {
				LEProbe probe = elem_pair.Value as LEProbe;
				// Reusing a socket of the same name keeps its outer connectors. A probe with no
				// match gets a new socket.
				LESocket iosckt = getOldSocket(probe.name);
				iosckt.parentElement = this;
				iosckt.type = LESocketType.Multiple;
				iosckt.name = probe.name;
				iosckt.valueType = probe.inoutSocket.valueType;
				if(probe.mode == LESocketMode.In) { 
					// tipo input
					iosckt.linkedSockets.Add(probe.inoutSocket);
					iosckt.mode = LESocketMode.In;
					inSockets.Add(iosckt);
				}
				else {
					// tipo output
					probe.inoutSocket.linkedSockets.Add(iosckt);
					iosckt.parentSockets.Add(probe.inoutSocket);
					iosckt.mode = LESocketMode.Out;
					outSockets.Add(iosckt);
				}
			}
			if(elem_pair.Value is LEVProbe) {
				LEVProbe variable = elem_pair.Value as LEVProbe;
				if(variable.probeMode == ProbeMode.InputProbe) {
					LEVInternalLink varSocket = getOldInVariable(variable.name);
					variable.probeVariable = varSocket; // ipotesi: inVariables e variabili esterne hanno lo stesso indice
					varSocket.connectedProbe = variable;
					inVariables.Add(varSocket);
				}
				if(variable.probeMode == ProbeMode.OutputProbe) {
					LEVExternalLink varSocket = getOldOutVariable(variable.name);
					varSocket.linkedVariable = variable;
					outVariables.Add(varSocket);
				}
			}
		}

		// passa alle proprietà dentro il grafo le caratteristiche degli elementi esposti
		// alla prima generazione queste proprietà verranno sovrascritte quando un LEBInstanceSubGraph passerà proprietà e tipi
		if(loadedExposedProperties != null) {
			// Properties are matched by name, and an inner property with no saved counterpart
			// keeps its own value.
			foreach(LEBProperty lproperty in loadedExposedProperties) {
				foreach(LEBProperty property in myGraph.exposedProperties) {
					if(lproperty.name == property.name) {
						property.readFrom(lproperty);
					}
				}
			}
		}
		
		// stacca i vecchi sockets eventualmente rimasti
		foreach(LESocket oldsocket in oldSockets) {
			// Only sockets that no probe claimed remain here. Disconnecting them drops their
			// connectors and relay links.
			oldsocket.disconnect();
		}

		// stacca le eventuali proprietà collegate a variabili
		foreach(LEVExternalLink oldvariable in oldOutVariables) {
			// Block properties linked to output variables whose probe is gone are unlinked.
			// Leftover input variables are simply cleared below.
			foreach(LEBProperty property in oldvariable.connectedProperties) {
				property.unlinkVariable();
			}
		}
		
		oldSockets.Clear();
		oldInVariables.Clear();
		oldOutVariables.Clear();
		
		// Every refresh queues this element for activation in the parent graph, with a null value.
		parentGraph.scheduleActivation(this, null);
	}

	private LESocket getOldSocket(string name) {
		foreach(LESocket sckt in oldSockets) {
			if(sckt.name == name) {
				// The match is removed so that a second probe with the same name cannot reuse it,
				// and so it is not disconnected later. Without a match, a new socket is returned.
				oldSockets.Remove(sckt);
				return sckt;
			}
		}
		return new LESocket();	// non trovato
	}

	private LEVInternalLink getOldInVariable(string name) {
		foreach(LEVInternalLink sckt in oldInVariables) {
			if(sckt.name == name) {
				oldInVariables.Remove(sckt);
				return sckt;
			}
		}
		return new LEVInternalLink(name, this);
	}

	private LEVExternalLink getOldOutVariable(string name) {
		foreach(LEVExternalLink sckt in oldOutVariables) {
			if(sckt.name == name) {
				oldOutVariables.Remove(sckt);
				return sckt;
			}
		}
		return new LEVExternalLink(name, this);
	}

	public void saveToFile(string filename) {
	}

	public override void onActivate() {}
	public override void onDeactivate() {}

	public override void onMessageReceived(MDMessage message) {
		// Messages are not handled here. They are scheduled on the inner graph, and processQueue
		// passes straight through to that graph.
		myGraph.scheduleMessage(message);
	}

	public void save() { 
	}

	public override void unload() {
		// Disconnects the outer sockets and detaches probes from the input variables. The inner
		// graph itself is left as it is.
		foreach(LESocket sckt in inSockets) {
			sckt.disconnect();
		}
		foreach(LESocket sckt in outSockets) {
			sckt.disconnect();
		}
		foreach(LEVInternalLink sckt in inVariables) {
			if(sckt.connectedProbe != null) {
				sckt.connectedProbe.probeVariable = null;
			}
		}
	}

	public override void reset(bool reinitialize = false) {
		if(myGraph != null) {
			myGraph.reset(reinitialize);
			// A reinitializing reset also drops the runtime links between outer sockets or
			// variables and their probes. refresh adds those links again.
			if(reinitialize) {
				foreach(LESocket sckt in inSockets) {
					sckt.linkedSockets.Clear();
				}
				foreach(LESocket sckt in outSockets) {
					sckt.parentSockets.Clear();
				}
				foreach(LEVInternalLink sckt in inVariables) {
					sckt.connectedProbe = null;
				}
				foreach(LEVExternalLink sckt in outVariables) {
					sckt.linkedVariable = null;
				}
			}
		}
	}

}
