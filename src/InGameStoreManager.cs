/*
 * Keeps named stores of purchasable entries, each a factory ID with a cost and a stock count.
 * Stores are created on first request through getStore; adding an existing entry tops up its
 * stock, and taking from it hands out at most what is left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InGameStoreObject {
	public string storeID;
	public string factoryID;
	public float cost;
	public int quantity;
	
	public InGameStoreObject(string _storeID, string _factoryID, float _cost, int _quantity) {
		storeID=_storeID;
		factoryID=_factoryID;
		cost = _cost;
		quantity = _quantity;
	}
}

public class InGameStore {
	public Dictionary<string, InGameStoreObject> storeObjects=new Dictionary<string, InGameStoreObject>();
	public string storeName;

	public InGameStore(string name) {
		this.storeName = name;
	}
	
	/// <summary>
	/// Repeat adds overwrite the cost and add to the stock, but keep the first factoryID.
	/// </summary>
	public void addObject(string storeID, string factoryID, float cost, int quantity) {
		if (storeObjects.ContainsKey(storeID)) {
			storeObjects[storeID].cost = cost;
			storeObjects[storeID].quantity += quantity;
		} else {
			Debug.Log("Adding Object " + storeID);
			var gob = new InGameStoreObject(storeID, factoryID, cost, quantity);
			this.storeObjects[storeID] = gob;
		}
	}
	
	public int getObject(string storeID, int quantity) {

		// Unknown IDs hand out nothing.
		if (!this.storeObjects.ContainsKey (storeID))
			return 0;

		InGameStoreObject gObj = storeObjects [storeID];

		int swapQuantity;

		// Example: stock 3, request 5 gives 3 and leaves 0; request 2 gives 2 and leaves 1.
		swapQuantity = Mathf.Min (gObj.quantity, quantity);

		//local quantity get decremented
		gObj.quantity -= swapQuantity;

		//returned value
		return swapQuantity;
	}
}

public class InGameStoreManager {
	protected static InGameStoreManager _self;
	public static InGameStoreManager Self {
		get {
			if (InGameStoreManager._self == null)
				InGameStoreManager._self = new InGameStoreManager ();
			
			return InGameStoreManager._self;
		}
	}

	public static Dictionary<string, InGameStore> stores;

	/// <summary>
	/// Must run before getStore, which reads the static dictionary created here.
	/// </summary>
	public static void init() {

		stores = new Dictionary<string, InGameStore> ();
		
		registerConsoleCommands ();
	}
	
	public InGameStore getStore(string storeID) {
		if (stores.ContainsKey(storeID))
			return stores[storeID];
		
		InGameStore gStore = new InGameStore(storeID);
		stores[storeID] = gStore;
		
		return gStore;
	}
	
	public static void registerConsoleCommands() {
	}
}
