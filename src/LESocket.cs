/*
 * Connection point on a block or a graph element. propagate sends a value along each connector to
 * the socket at the far end, unless that socket is Out. The receiving socket either relays the
 * value through its linked sockets or hands it to its block's onInputSocket, or to its element's
 * activate when there is no block. Serialization keeps the name, type, mode, value type,
 * connectors and owners, while the linked and parent socket lists exist only at runtime and start
 * empty.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LESocket : ISerializable {
	public string name;
	public LESocketType type;
	public LESocketMode mode;
	/// <summary>
	/// A null value type accepts any type, but only on an In socket.
	/// </summary>
	public Type valueType = null;
	public List<LEConnector> activeConnectors;
	public LEBlock parentBlock = null;
	public LEGraphElement parentElement = null;
	
	// info propagation
	public List<LESocket> linkedSockets;
	/// <summary>
	/// The sockets whose linkedSockets contain this one, kept so that disconnect can remove this
	/// socket from them.
	/// </summary>
	public List<LESocket> parentSockets;

	public LESocket() {
		activeConnectors = new List<LEConnector> ();
		linkedSockets = new List<LESocket>();
		parentSockets = new List<LESocket>();
	}

	public LESocket(SerializationInfo info, StreamingContext ctxt) {
		name = (String)info.GetValue("name", typeof(String));
		type = (LESocketType)info.GetValue("type", typeof(LESocketType));
		mode = (LESocketMode)info.GetValue("mode", typeof(LESocketMode));
		// A missing or unreadable valueType entry falls back to null, the accept-anything case.
		try {
			valueType = (Type)info.GetValue("valueType", typeof(Type));
		}
		catch(Exception e) {
			// informazione non valida o trovata
			valueType = null;
		}
		activeConnectors = (List<LEConnector>)info.GetValue("activeConnectors", typeof(List<LEConnector>));
		parentBlock = (LEBlock)info.GetValue("parentBlock", typeof(LEBlock));
		parentElement = (LEGraphElement)info.GetValue("parentElement", typeof(LEGraphElement));
		// le info di propagazione sussistono soltanto a runtime
		linkedSockets = new List<LESocket>();
		parentSockets = new List<LESocket>();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
		info.AddValue("name", name);
		info.AddValue("type", type);
		info.AddValue("mode", mode);
		info.AddValue("valueType", valueType);
		info.AddValue("activeConnectors", activeConnectors);
		info.AddValue("parentBlock", parentBlock);
		info.AddValue("parentElement", parentElement);
	}

	public bool canConnect(LESocket otherSocket) {
		return checkSocketCompatibility(otherSocket) && checkFreeSlot() && !checkAlreadyConnected(otherSocket);
	}
	
	public bool checkSocketCompatibility(LESocket otherSocket) {
		// mode compatibility
		bool compatibleMode = otherSocket.mode == LESocketMode.InOut || this.mode == LESocketMode.InOut || this.mode != otherSocket.mode;
		// type compatibility
		bool compatibleType = otherSocket.valueType == this.valueType;
		// any type compatibility
		bool compatibleAnyType = false;
		// An In socket with no value type takes any type from the other side, whichever socket is
		// In.
		if(otherSocket.mode == LESocketMode.In && otherSocket.valueType == null) {
			compatibleAnyType = true;
		}
		if(this.mode == LESocketMode.In && this.valueType == null) {
			compatibleAnyType = true;
		}
		
		return compatibleMode && (compatibleType || compatibleAnyType);
	}

	public bool checkFreeSlot() {
		// A Single socket holds at most one connector. A Multiple socket holds any number.
		return type == LESocketType.Multiple || activeConnectors.Count == 0;
	}

	public bool checkAlreadyConnected(LESocket otherSocket) {
		foreach(LEConnector cn in activeConnectors) {
			if(cn.S1 == otherSocket || cn.S2 == otherSocket)
				return true;
		}
		return false;
	}

	public void connect(LEConnector cn) {
		activeConnectors.Add(cn);
	}

	public void disconnect(LEConnector cn) {
		activeConnectors.Remove(cn);
	}

	public void disconnect() {
		// Works on copies so that the lists can change while each connector disconnects and each
		// parent link is dropped.
		LEConnector[] connectors = activeConnectors.ToArray();
		foreach(LEConnector cn in connectors) {
			cn.disconnect();
		}
		LESocket[] pSockets = parentSockets.ToArray();
		foreach(LESocket pSocket in pSockets) {
			pSocket.linkedSockets.Remove(this);
		}
	}

	public void activate(object value) {
		// A socket with links acts as a relay: the value leaves through each linked socket's
		// connectors, and the owner is not notified.
		if(linkedSockets.Count > 0) {
			foreach(LESocket other in linkedSockets) {
				other.propagate(value);
			}
		}
		else {
			if(parentBlock == null) {
				parentElement.activate(value);
			}
			else {
				parentBlock.onInputSocket(name, value);
			}
		}
	}

	public void propagate(object value) {
		foreach(LEConnector cn in activeConnectors) {
			LESocket otherSocket = cn.S1;
			if(cn.S1 == this) otherSocket = cn.S2;
			// Out sockets are skipped so that a value never flows back into an output.
			if(otherSocket.mode != LESocketMode.Out) {
				otherSocket.activate(value);
			}
		}
	}

}
