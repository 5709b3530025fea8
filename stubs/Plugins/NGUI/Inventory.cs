// Stand-in for NGUI (the UI plug-in): the types of its inventory example that the example scripts in src/ use:
// InvBaseItem, InvGameItem, InvDatabase, InvEquipment, UIItemSlot, UIItemStorage.
using System;
using System.Collections.Generic;
using UnityEngine;

// An item type of a database.
[Serializable]
public class InvBaseItem {
    public enum Slot {
        None,
        Weapon,
        Shield,
        Body,
        Shoulders,
        Bracers,
        Boots,
        Trinket
    }

    public int id;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

// One item the player owns: a base item with a quality and a level.
[Serializable]
public class InvGameItem {
    public enum Quality {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary
    }

    public int baseItemID;
    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;
    [NonSerialized] public InvBaseItem baseItem;

    public InvGameItem(int id, InvBaseItem bi) {
        baseItemID = id;
        baseItem = bi;
    }
}

// A list of item types; every enabled database is in `list`.
public class InvDatabase : MonoBehaviour {
    public static readonly List<InvDatabase> list = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    void OnEnable() {
        list.Add(this);
    }

    void OnDisable() {
        list.Remove(this);
    }

    public static InvBaseItem FindByID(int id) {
        foreach (InvDatabase db in list)
            foreach (InvBaseItem item in db.items)
                if (item.id == id)
                    return item;
        return null;
    }
}

// The items worn, one per slot.
public class InvEquipment : MonoBehaviour {
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> items = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    // Puts `item` in its slot; returns what was there.
    public InvGameItem Equip(InvGameItem item) {
        return item != null && item.baseItem != null ? Replace(item.baseItem.slot, item) : null;
    }

    // Puts `item` (or nothing) in `slot`; returns what was there.
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
        InvGameItem previous = GetItem(slot);
        if (item != null)
            items[slot] = item;
        else
            items.Remove(slot);
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot) {
        return items.TryGetValue(slot, out InvGameItem item) ? item : null;
    }
}

// A slot showing one item; the subclass says which item and how to swap it.
public abstract class UIItemSlot : MonoBehaviour {
    protected abstract InvGameItem observedItem { get; }

    protected abstract InvGameItem Replace(InvGameItem item);
}

// Numbered storage places for items.
public class UIItemStorage : MonoBehaviour {
    readonly List<InvGameItem> items = new List<InvGameItem>();

    public InvGameItem GetItem(int slot) {
        return slot >= 0 && slot < items.Count ? items[slot] : null;
    }

    // Puts `item` in place `slot`; returns what was there.
    public InvGameItem Replace(int slot, InvGameItem item) {
        if (slot < 0)
            return item;
        while (items.Count <= slot)
            items.Add(null);
        InvGameItem previous = items[slot];
        items[slot] = item;
        return previous;
    }
}
