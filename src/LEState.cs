/*
 * Graph element holding an ordered list of blocks and one Multiple In socket named after the
 * state. Activation runs each block's onActivate in list order until one returns true or the graph
 * loses its engine. Deactivation, messages and reset are passed on to the blocks in the same
 * order. The event-registration flags are rebuilt from the blocks whenever one is added or
 * removed, and store holds state variables that reset clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class LEState : LEGraphElement {
	public List<LEBlock> blocks;
	public LESocket inSocket;
	public bool registerForMessages;
	public bool registerForTriggers;
	public bool registerForCollisions;
	public Dictionary<string, object> store;

	public LEState(string stateName) {
		active = false;
		name = stateName;
		blocks = new List<LEBlock>();
		store = new Dictionary<string, object>();
		inSocket = new LESocket();
		inSocket.mode = LESocketMode.In;
		inSocket.type = LESocketType.Multiple;
		inSocket.name = stateName;
		inSocket.parentElement = this;
	}
	
	/// <summary>
	/// Every property takes its dictionary key as its name before any block's init runs, so all
	/// names are set first.
	/// </summary>
	public override void init (bool recycledElement = false) {
		foreach(LEBlock block in blocks) {
			foreach(KeyValuePair<string,LEBProperty> prop in block.properties) {
				prop.Value.name = prop.Key;
			}
		}
		foreach(LEBlock block in blocks) {
			block.init();
		}
	}

	public void setVariable(string name, object val) {
		store[name] = val;
	}

	/// <summary>
	/// A missing name returns null, the same as a stored null.
	/// </summary>
	public object getVariable(string name) {
		if(!store.ContainsKey(name)) {
			return null;
		}
		return store[name];
	}

	/// <summary>
	/// Each flag starts false and becomes true if at least one block catches that kind of event.
	/// </summary>
	public void setRegisterStatus() {
		registerForTriggers = false;
		registerForMessages = false;
		registerForCollisions = false;
		foreach(LEBlock block in blocks) {
			if(block.triggerCatcher) {
				registerForTriggers = true;
			}
			if(block.messageCatcher) {
				registerForMessages = true;
			}
			if(block.collisionCatcher) {
				registerForCollisions = true;
			}
		}
	}

	public void addBlock (LEBlock block) {
		blocks.Add(block);
		setRegisterStatus();
		// Each socket gets both the state and the block as owners, so LESocket.activate reaches
		// the block's onInputSocket.
		block.parentState = this;
		foreach(KeyValuePair<string,LESocket> sckt_pair in block.sockets) {
			sckt_pair.Value.parentElement = this;
			sckt_pair.Value.parentBlock = block;
		}
	}

	public void removeAllBlocks() {
		LEBlock[] blocksCopy = blocks.ToArray();
		foreach(LEBlock block in blocksCopy) {
			removeBlock(block);
		}
	}

	public void removeBlock(LEBlock block) {
		// rimozione manuale connettori dei socket
		foreach(KeyValuePair<string,LESocket> sckt_pair in block.sockets) {
			// The connectors are copied and the list is cleared before each one disconnects, so
			// the loop never walks a list that is being changed.
			List<LEConnector> cnCopy = new List<LEConnector>();
			foreach(LEConnector cn in sckt_pair.Value.activeConnectors) {
				cnCopy.Add(cn);
			}
			sckt_pair.Value.activeConnectors.Clear();
			foreach(LEConnector cn in cnCopy) {
				cn.disconnect();
			}
		}

		blocks.Remove(block);
		setRegisterStatus();
	}

	public void moveUp(LEBlock block) {
		int index = blocks.IndexOf(block);
		blocks.Remove(block);
		// Clamped at 0, so the first block stays first. A block not in the list gives index -1,
		// which becomes 0, so the block is inserted at the top.
		index = Mathf.Max(index-1,0);
		blocks.Insert(index, block);
	}

	public void moveDown(LEBlock block) {
		int index = blocks.IndexOf(block);
		blocks.Remove(block);
		// Clamped to the count after removal, so the last block stays last. With 3 blocks, index 2
		// becomes min(3, 2) = 2, the end of the 2 that remain.
		index = Mathf.Min(index+1, blocks.Count);
		blocks.Insert(index, block);
	}

	public override void onMessageReceived(MDMessage message) {
		foreach(LEBlock block in blocks) {
			if(block.messageCatcher) {
				block.onMessageReceived(message);
			}
		}
	}

	public override void onActivate() {
		// all the activation-time blocks
		foreach(LEBlock block in this.blocks) {
			// draconian unless one of the gamemanager blocks changes gamestate and should halt the graph activation
			if(this.parentGraph.myEngine == null)
				return;
			// A true result skips the remaining blocks. Every block in these files returns false.
			if (block.onActivate()) {
				break;
			}
		}
	}
	
	public override void onDeactivate() {
		// call onDeactivate of all blocks
		foreach(LEBlock block in blocks) {
			// draconian
			if(this.parentGraph.myEngine == null)
				return;
			block.onDeactivate();
		}
	}

	public override void reset(bool reinitialize = false) {
		active = false;
		// Variables set through setVariable do not survive a reset.
		store.Clear();
		foreach(LEBlock block in blocks) {
			block.reset(reinitialize);
		}
	}

	public override void unload() {
		// disconnetti eventuali connettori
		if(inSocket.activeConnectors.Count > 0) {
			List<LEConnector> cnCopy = new List<LEConnector>(inSocket.activeConnectors);
			inSocket.activeConnectors.Clear();
			foreach(LEConnector cn in cnCopy) {
				cn.disconnect();
			}
		}
		removeAllBlocks();
	}

}
