/*
 * Gives an RPGUnit named containers of item slots. Each InventorySlotContainer holds a fixed array
 * of GameUnits, filters what fits each slot by comma-separated tags, merges stackable units of the
 * same RPG type, and asks the parent RPGUnit to equip or unequip units as they enter or leave.
 * Slots that require confirmation hand the slot change to the RPGUnit as a delegate instead of
 * applying it at once. Changes notify listeners with an InventoryRefresh message and adjust the
 * grayed counters of open GUI slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



//represent an attribute manager, it allows definition of different attr sets to manage
public class Inventory
{
	/// <summary>
	/// When null, slot changes happen with no equip or unequip calls.
	/// </summary>
	public RPGUnit parentRPGUnit;
	public Dictionary<string, InventorySlotContainer> containers;
	
	public Inventory() : this(null)
	{
	}

	public Inventory(RPGUnit _parentRPGUnit) {


		//needed for doing a full copy of items
		this.parentRPGUnit=_parentRPGUnit;


		//this is the inventory, a dictionary of containers
		this.containers = new Dictionary<string, InventorySlotContainer>();
	}


	/// <summary>
	/// Copies each container's layout, tags and confirmation flags under the new parent; slots,
	/// listeners and GUI links start empty.
	/// </summary>
	public Inventory clone(RPGUnit _parentRPGUnit) {
		Inventory inv=new Inventory(_parentRPGUnit);

		foreach(KeyValuePair<string, InventorySlotContainer>  kvP in this.containers)
			inv.containers.Add(kvP.Key, kvP.Value.clone(inv));

		return inv;
	}

	//this define inventory specific inventorySlots
	public void addInventoryContainer(string containerName, int containerCapacity, string allowedTags, string deniedTags) {
		// Replaces any container already under that name.
		this.containers [containerName] = new InventorySlotContainer (containerName, containerCapacity, allowedTags, deniedTags, this);
	}

	/// <summary>
	/// These string-keyed forwarders throw KeyNotFoundException for unknown container names; the
	/// indexer below returns null instead.
	/// </summary>
	public GameUnit addToSlot(string containerName, GameUnit element, int slotPos) {
		return this.containers [containerName].addToSlot (element, slotPos);
	}

	public int searchItem(string containerName, string RPGUnitName) {
		return this.containers [containerName].searchItem (RPGUnitName);
	}

	public GameUnit addToSlot(string containerName, GameUnit element) {
		return this.containers [containerName].addToSlot (element);
	}

	public GameUnit getfromSlot(string containerName, int slotPos) {
		return this.containers [containerName].getfromSlot (slotPos);
	}

	public bool isEmptySlot(string containerName, int slotPos) {
		return this.containers [containerName].isEmpty (slotPos);
	}

	//reset allowed tags for slots adn container
	public void setSlotTags(string containerName, int _slotPos, string _allowedTags, string _deniedTags, string requiresConfirmation = "false") {
		this.containers [containerName].setSlotTags (_slotPos, _allowedTags, _deniedTags, requiresConfirmation);
	}

	public InventorySlotContainer this [string key] {
		get { 
			InventorySlotContainer tmp;

			if (this.containers.TryGetValue (key, out tmp)) {
				return tmp;
			}

			return null;
		}
	}
}

//a single slot/container for loot
//it brodcast to all listener changes on contents
//each slot can be specialized with tag
//slots can be grouped in a container barring his properties
public class InventorySlotContainer {
	public delegate void EquipConfirmDelegate();
	public delegate void UnequipConfirmDelegate();
	public delegate void EquipAnimationEndDelegate();
	public delegate void OtherSlotEquipAnimationEndDelegate();
	public delegate void OtherSlotUnequipAnimationEndDelegate();
	public delegate void UnequipAnimationEndDelegate();
	public string containerName;
	public int capacity;
	/// <summary>
	/// A null entry is an empty slot; the array length equals capacity.
	/// </summary>
	public GameUnit[] slots;
	public int occupiedSlotsCount;
	public string containerTagsAllowed; //obj will be served to slots with compatible tags
	public string containerTagsDenied; //obj won't be served to slots with prohibited tags
	public string[] slotsTagsAllowed;
	public string[] slotsTagsDenied;
	public bool[] requiresConfirmation;
	public Inventory parentInventory;
	
	private event EquipConfirmDelegate onEquipConfirm;
	private event UnequipConfirmDelegate onUnequipConfirm;
	private event EquipAnimationEndDelegate onEquipAnimEnd;
	private event UnequipAnimationEndDelegate onUnequipAnimEnd;
	private event OtherSlotEquipAnimationEndDelegate onOtherSlotEquipAnimEnd;
	private event OtherSlotUnequipAnimationEndDelegate onOtherSlotUnequipAnimEnd;
	/// <summary>
	/// One GUI slot per slot index, filled only while the inventory GUI is open.
	/// </summary>
	private Dictionary<int, GuiInventorySlot> myGUIslots;
	private List<MonoBehaviour> listeners=new List<MonoBehaviour>();
	private bool isMyGUIopen;

	/// <summary>
	/// Leaves slots, tags and the GUI slot map null; only the full constructor allocates them.
	/// </summary>
	public InventorySlotContainer() {
		this.occupiedSlotsCount = 0;
	}

	//capacity number of slots
	public InventorySlotContainer(string _containerName, int _capacity, string _containerAllowedTags, string _containerDeniedTags, Inventory myInventory) {
		this.myGUIslots=new Dictionary<int, GuiInventorySlot>();
		this.containerName = _containerName;
		this.capacity = _capacity;
		this.occupiedSlotsCount = 0;
		this.parentInventory=myInventory;
		this.slots = new GameUnit[_capacity];
		this.requiresConfirmation = new bool[_capacity];

		this.containerTagsAllowed = _containerAllowedTags;
		this.containerTagsDenied = _containerDeniedTags;

		this.slotsTagsAllowed = new string[_capacity];
		// Slot tags start empty, so until setSlotTags runs only the container tags filter units.
		for(int i=0;i<_capacity;i++) {
		    this.slotsTagsAllowed[i]=string.Empty;
		}

		this.slotsTagsDenied = new string[_capacity];
		for(int i=0;i<_capacity;i++) {
		    this.slotsTagsDenied[i]=string.Empty;
		}
	}
	
	public void addGUIslotToList(GuiInventorySlot slot)
	{
		isMyGUIopen = true;
	    // Dictionary.Add throws if a slot index is already present, so clearGUIslotToList must run
	    // before the GUI registers its slots again.
	    myGUIslots.Add(slot.slot, slot);
	}
	
	public void clearGUIslotToList()
	{
		isMyGUIopen = false;
		myGUIslots.Clear();
	}
	
	public void setSlotTags(int slotPos, string allowedTags, string deniedTags, string _requiresConfirmation = "false") {
		bool BrequiresConfirmation = false;
		
		// Only the exact string "true" turns confirmation on; anything else turns it off.
		if (_requiresConfirmation == "true") {
			BrequiresConfirmation = true;
		}
		
		this.slotsTagsAllowed [slotPos] = allowedTags;
		this.slotsTagsDenied [slotPos] = deniedTags;
		requiresConfirmation[slotPos] = BrequiresConfirmation;
	}

	public InventorySlotContainer clone(Inventory myInventory) {
		InventorySlotContainer cont = new InventorySlotContainer(this.containerName, this.capacity, this.containerTagsAllowed, this.containerTagsDenied, myInventory);
		for(int i=0;i<this.slotsTagsAllowed.Length;i++)
			cont.slotsTagsAllowed[i]=this.slotsTagsAllowed[i];

		for(int i=0;i<this.slotsTagsDenied.Length;i++)
			cont.slotsTagsDenied[i]=this.slotsTagsDenied[i];

		for(int i=0;i<this.requiresConfirmation.Length;i++)
			cont.requiresConfirmation[i]=this.requiresConfirmation[i];

		return cont;
	}

	//true if the unit can be placed in the slot
	public bool checkType(GameUnit unit, int slotPos) {

		//tags comparator must by written when we will need for enchants or others "up" for this is a "complete" all or nothing version
		string allTagsAllowed = this.containerTagsAllowed+','+this.slotsTagsAllowed [slotPos];
		string allTagsDenied = this.containerTagsDenied+','+this.slotsTagsDenied [slotPos];

		// Allowed tags are checked before denied ones, so a unit with any allowed tag passes even
		// if it also carries a denied one. With no allowed tags at all, every unit without a
		// denied tag passes; otherwise a unit matching none is refused. Example: container allows
		// "weapon", slot allows "": the joined "weapon," splits to one tag, so a unit tagged only
		// "shield" is refused.
		string[] allAllowedArray = allTagsAllowed.Split (new char [] {','}, StringSplitOptions.RemoveEmptyEntries);
		string[] allDeniedArray = allTagsDenied.Split (new char [] {','}, StringSplitOptions.RemoveEmptyEntries);

		foreach (string ts in allAllowedArray) {
			if (unit.isTagged (ts)) {
				return true;
			}
		}

		foreach (string ts in allDeniedArray) {
			if (unit.isTagged (ts)) {
				return false;
			}
		}

		if (allAllowedArray.Length==0) {
			return true;
		}
		else {
			return false;
		}
	}
	
	
	public GameUnit addToSlot(GameUnit element, int slotPos) {
		// Returns element itself when refused, null when it merged fully into the stack here, and
		// otherwise the unit it displaced, which may be null. Only indexes above the last slot are
		// refused here; a negative one throws.
		if (slotPos > this.slots.Length - 1) {
			return element;
		}
		
		if (!checkType(element, slotPos)) {
			return element;
		}
		
		//stackabilità
		if (element.connector.stackable && (this.slots[slotPos]!=null) && (element.rpgUnitName == this.slots[slotPos].rpgUnitName)
		    && mergeStacks(element, this.slots[slotPos])) {
			// A partial merge makes mergeStacks return false, so the reduced element goes on to
			// replace the occupant below.
			return null;
		}

		// Captured before the slot changes so it can be unequipped and returned.
		GameUnit slotElement = this.slots [slotPos];


		// Deferred path: slot, count and refresh change only when the RPGUnit invokes
		// onEquipConfirm, which is passed to equipItem from inside the delegate itself.
		if(this.requiresConfirmation[slotPos])
		{
			onEquipConfirm = delegate
			{
				
				if (parentInventory.parentRPGUnit!=null) {
					//unequip phase if an item was removed from this slot
					if (slotElement!=null)
						parentInventory.parentRPGUnit.unequipItem(this, slotPos, slotElement, onUnequipConfirm, onUnequipAnimEnd, onOtherSlotUnequipAnimEnd);
					
					parentInventory.parentRPGUnit.equipItem(this, slotPos, element, onEquipConfirm,  onEquipAnimEnd, onOtherSlotEquipAnimEnd);
				}

				// The count only goes up when an empty slot is filled.
				if (this.slots [slotPos] == null)
					this.occupiedSlotsCount++;
				this.slots [slotPos] = element;
	
				sendRefresh ();
			};
		}
		else
		{
			// Immediate path: equipItem receives the animation-end delegates still stored from the
			// previous call, since this call reassigns them only further down.
			if (parentInventory.parentRPGUnit!=null) {
				//unequip phase if an item was removed from this slot
				if (slotElement!=null)
					parentInventory.parentRPGUnit.unequipItem(this, slotPos, slotElement, onUnequipConfirm, onUnequipAnimEnd, onOtherSlotUnequipAnimEnd);
				
				parentInventory.parentRPGUnit.equipItem(this, slotPos, element, onEquipConfirm,  onEquipAnimEnd, onOtherSlotEquipAnimEnd);
			}

			// Resets the stored confirm delegate to a no-op; equipItem above already received the
			// earlier value.
			onEquipConfirm = delegate{};
			if (this.slots [slotPos] == null)
				this.occupiedSlotsCount++;
			this.slots [slotPos] = element;
			
			sendRefresh ();
		}



		if (this.isMyGUIopen) 
		{
			// Grays the slot while the change runs. With confirmation, the equip-animation end
			// decrements the counter again; without, the other-slot animation end resets it to
			// zero.
			this.myGUIslots[slotPos].grayedCounter++;

			//is the slot requires confirmation gray the enter slotatm
			if(this.requiresConfirmation[slotPos])
			{
				//ungray enter slot
				onEquipAnimEnd = delegate 
				{ 
					if (isMyGUIopen == true) {
						this.myGUIslots[slotPos].grayedCounter--; // usefull if many game units are added in this slot
					}
				};
				

				//gray interested other slots
				onOtherSlotEquipAnimEnd = null;
			}
			//else grey interested slots
			else
			{
				//gray other interested slot
				onOtherSlotEquipAnimEnd = delegate 
				{ 
					if (isMyGUIopen == true) {
						this.myGUIslots[slotPos].grayedCounter = 0; 
					}
				};
				
				
				//don't gray entry slot
				onEquipAnimEnd = null;
			}
		}
		else
		{
			onEquipAnimEnd = null;
			onOtherSlotEquipAnimEnd = null;
		}

		return slotElement;
	}
	
	public GameUnit addToSlot(GameUnit element) {
		// Stackable units first try each slot holding the same RPG type in index order; a full
		// merge anywhere ends with null.
		if (element.connector.stackable) {
			List<int> stackCandidatePositions = this.searchMultipleItems(element.rpgUnitName);
			
			if (stackCandidatePositions.Count != 0) {
				foreach (int slotPos in stackCandidatePositions) {
					GameUnit slotUnit = getfromSlot(slotPos);
					if (mergeStacks(element, slotUnit)) {
						return null;
					}
				}
			}			
		}
		
		GameUnit exitElement = element;
		
		// Then the first empty slot whose tags accept the unit takes it; if none does, the
		// element, possibly with a reduced count after partial merges, comes back to the caller.
		for (int i = 0; i < this.slots.Length; i++) {
			if (this.slots[i] == null && checkType(element, i)) {
				exitElement = addToSlot (element, i);
				break;
			}
		}
		
		// Runs even when nothing was stored, and after addToSlot's own refresh.
		sendRefresh ();
		return exitElement;
	}
	
	/// <summary>
	/// Ignores tags; -1 when every slot is taken.
	/// </summary>
	public int getFreeSlot() {
		for (int i = 0; i < this.slots.Length; i++) {
			if (this.slots [i] == null)
				return i;
		}
		
		return -1;
	}
	
	public int searchItem(string RPGUnitName) {
		for (int i = 0; i < this.slots.Length; i++) {
			if (this.slots[i] != null && this.slots [i].rpgUnitName == RPGUnitName)
				return i;
		}
		
		return -1;
	}

	/// <summary>
	/// Matches the RPGUnit's unitID rather than the type name, finding one particular unit.
	/// </summary>
	public int searchSpecificItem(GameUnit gu) {
		for(int i = 0; i < this.slots.Length; i++) {
			if (this.slots[i] != null && this.slots[i].rpgUnit.unitID == gu.rpgUnit.unitID)
				return i;
		}

		return -1;
	}
	
	public List<int> searchMultipleItems(string RPGUnitName) {
		List<int> occurrences = new List<int>();
		for (int i = 0; i < this.slots.Length; i++) {
			if (this.slots [i] != null && this.slots[i].rpgUnitName == RPGUnitName)
				occurrences.Add(i);
		}
		return occurrences;
	}

	public List<int> searchMultipleItemsByTag(string genericType) {
		List<int> occurrences = new List<int>();
		for (int i = 0; i < this.slots.Length; i++) {
			if (this.slots [i] != null && this.slots[i].isTagged(genericType))
				occurrences.Add(i);
		}
		return occurrences;
	}

	//questo metodo somma due stack di oggetti uguali
	private bool mergeStacks(GameUnit fromStack, GameUnit toStack) {
		// Returns true only when fromStack is gone, either because it is toStack itself or because
		// it fit entirely. Space is stat 156 minus stat 155 of group 154 on toStack, and
		// fromStack's stat 155 is the amount moved. Example: target 10 and 7 gives space 3; a
		// source of 2 makes the target 9, removes the source, true; a source of 5 makes target 10
		// and source 2, false.
		if (fromStack == toStack) {
			return true;
		}
		
		if (toStack == null) {
			return false;
		}
		
		int remainingSpace = Mathf.RoundToInt(toStack[154][156].asFloat - toStack[154][155].asFloat);
		if (remainingSpace == 0) {
			return false;
		}

		int numb = Mathf.RoundToInt(fromStack[154][155].asFloat);
		if (numb <= remainingSpace) {
			// Changes go to objectStats, then calculateStats rebuilds the computed values the
			// indexer reads.
			toStack.rpgUnit.objectStats[154][155].asFloat += numb;
			toStack.rpgUnit.calculateStats();
			SceneManager.Self.removeGameUnit(fromStack, false);
			return true;
		}
		
		toStack.rpgUnit.objectStats[154][155].asFloat+= remainingSpace;
		fromStack.rpgUnit.objectStats[154][155].asFloat-= remainingSpace;
		toStack.rpgUnit.calculateStats();
		fromStack.rpgUnit.calculateStats();
		return false;
	}
	
	public GameUnit getfromSlot(int slotPos) {
		return this.slots [slotPos];
	}
	
	public GameUnit removeFromSlot(int slotPos) {
		// An empty slot returns null and triggers no unequip.
		if (this.slots [slotPos] == null) {
			return null;
		}
		
		GameUnit removedElemnt = this.slots[slotPos];

		// Deferred path: slot and count change only when the RPGUnit invokes onUnequipConfirm, yet
		// the unit is returned right away.
		if(this.requiresConfirmation[slotPos])
		{
			onUnequipConfirm = delegate
			{ 
				this.slots [slotPos] = null;
				this.occupiedSlotsCount--;
			
				sendRefresh ();
			};
		}
		else
		{
			onUnequipConfirm = delegate{}; 
			this.slots [slotPos] = null;
			this.occupiedSlotsCount--;
			
			sendRefresh ();
		}

		if (this.isMyGUIopen) 
		{
			// Same graying scheme as addToSlot, but here the delegates are set before unequipItem
			// receives them.
			this.myGUIslots[slotPos].grayedCounter++;
			
			//is the slot requires confirmation gray the enter slot atm
			if(this.requiresConfirmation[slotPos])
			{ 
				//ungray enter slot
				onUnequipAnimEnd = delegate 
				{
					if (isMyGUIopen == true) {
						this.myGUIslots[slotPos].grayedCounter--; // usefull if many game units are removed from this slot
					}
				};
				
				//gray interested other slots
				onOtherSlotUnequipAnimEnd = null;
			}
			//else grey interested slots
			else
			{	
				//gray other interested slot
				onOtherSlotUnequipAnimEnd = delegate 
				{ 
					if (isMyGUIopen == true) {
						this.myGUIslots[slotPos].grayedCounter = 0; 
					}
				};
				
				//don't gray entry slot
				onUnequipAnimEnd = null;
			}
		}
		else
		{
			onUnequipAnimEnd = null;
			onOtherSlotUnequipAnimEnd = null;
		}

		// Without a parent RPGUnit, nothing here invokes onUnequipConfirm, so a confirmation slot
		// keeps its unit.
		if (parentInventory.parentRPGUnit!=null)
			parentInventory.parentRPGUnit.unequipItem(this, slotPos, removedElemnt, onUnequipConfirm, onUnequipAnimEnd, onOtherSlotUnequipAnimEnd);
		
		return removedElemnt;
	}
	
	public bool isEmpty(int slotPos) {
		return this.slots [slotPos] == null;
	}

	public bool isFull(int slotPos) {
		return this.slots [slotPos] != null;
	}

	/// <summary>
	/// Depends on occupiedSlotsCount, which clear() changes apart from the slots.
	/// </summary>
	public bool isFull() {
		return this.capacity==this.occupiedSlotsCount;
	}

	/// <summary>
	/// Compares gameUnitName, the blueprint ID, so any unit of the same blueprint counts.
	/// </summary>
	public bool alreadyEquipped(GameUnit element) {
		for(int i=0;i<this.slots.Length;i++)
			if (this.slots [i]!=null && this.slots[i].gameUnitName == element.gameUnitName)
				return true;

		return false;
	}
	
	public void clear() {
		// Drops all units without unequip calls or a refresh.
		this.slots = new GameUnit[this.capacity];
		this.occupiedSlotsCount = 0;
	}

	public void registerListener(MonoBehaviour listener) {
		if (!this.listeners.Contains(listener))
			this.listeners.Add(listener);
	}

	public void unregisterListener(MonoBehaviour listener) {
		this.listeners.Remove(listener);
	}

	public void sendRefresh() {
		foreach(MonoBehaviour listener in this.listeners) {
			// SendMessage requires the listener to have an InventoryRefresh method, or Unity logs
			// an error.
			listener.SendMessage ("InventoryRefresh");
		}
	}
}
