/*
 * Tracks store items and characters set in the inspector list, and whether each is unlocked or
 * still secret. init builds an id lookup and loads each item's state from the profile savegame.
 * unlock, lock and discover write to the savegame and update the in-memory state, which is what
 * the getters read. Start registers console commands that apply these operations to every item in
 * the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockableItemsManager : MonoBehaviour
{

    [Serializable]
    public class Item
    {
        public enum Mode
        {
            locked,
            secret
        }

        public enum Type
        {
            character,
            item
        }



        public string id;
        public int cost;
        public Type type;
        public Mode mode;
        public Texture storeIcon;

        private bool unlocked;

        /// <summary>
        /// Characters use the region x 0–0.25, y 0.75–1 of the icon texture, while items use the
        /// whole texture.
        /// </summary>
        public Rect storeIconRect
        {
            get
            {
                switch (this.type)
                {

                    case Type.character:
                        {
                            return new Rect(0.0f, 0.75F, 0.25f, 0.25f);
                        }
                    case Type.item:
                        {
                            return new Rect(0.0f, 0, 1f, 1);
                        }
                }

                // Fallback for any other Type value; it is the same full-texture rect.
                return new Rect(0.0f, 0, 1f, 1);
            }
        }

        public bool isUnlocked()
        {
            return unlocked;
        }

        /// <summary>
        /// Any saved value above 0 counts as unlocked, and for every item type it is also reported
        /// to setCharacterBeenUnlocked. A secret item already discovered switches to locked mode in
        /// memory.
        /// </summary>
        public void load()
        {
            if (TorletraProfileSavegame.GetSavedInt("UnlockableItem." + this.id + ".unlocked") > 0)
            {
                TorletraProfileSavegame.setCharacterBeenUnlocked(this.id);
                this.unlocked = true;
            }
            else
            {
                this.unlocked = false;
            }

            if (this.mode == Mode.secret && TorletraProfileSavegame.GetSavedInt("UnlockableItem." + this.id + ".discovered") > 0)
            {
                this.mode = Mode.locked;
            }
        }

        public void unlock()
        {
            this.unlocked = true;
            TorletraProfileSavegame.SetSavedInt("UnlockableItem." + this.id + ".unlocked", 1);
        }

        /// <summary>
        /// The @ prefix allows the C# keyword lock as a method name.
        /// </summary>
        public void @lock()
        {
            this.unlocked = false;
            TorletraProfileSavegame.SetSavedInt("UnlockableItem." + this.id + ".unlocked", 0);
        }

        /// <summary>
        /// Only secret items change. Discovery turns them into ordinary locked items, which is what
        /// getSecretsCount relies on.
        /// </summary>
        public void discover()
        {
            if (this.mode != Mode.secret)
            {
                return;
            }
            TorletraProfileSavegame.SetSavedInt("UnlockableItem." + this.id + ".discovered", 1);
            this.mode = Mode.locked;
        }

        /// <summary>
        /// Only the saved flag is cleared. An item already switched to locked mode stays that way
        /// in memory.
        /// </summary>
        public void resetDiscover()
        {
            TorletraProfileSavegame.SetSavedInt("UnlockableItem." + this.id + ".discovered", 0);
        }
    }


    private static UnlockableItemsManager _self;

    public List<Item> items;

    private Dictionary<string, Item> itemsDictionary = new Dictionary<string, Item>();

    public static UnlockableItemsManager Self
    {
        get
        {
            return _self;
        }
    }

    private void Awake()
    {
        UnlockableItemsManager._self = this;
        Debug.Log("UnlockableItemsManager -> Awake");
    }

    private void Start()
    {
        Debug.Log("UnlockableItemsManager -> Start");
        // The commands walk the items list rather than the lookup, so they work whether or not
        // init has run.
        EvilConsole.registerCommand("unlockAllItems", (string command, string param, string[] parArray) =>
        {
            foreach (Item item in this.items)
            {
                item.unlock();
            }
        }, string.Empty, null);
        EvilConsole.registerCommand("discoverAllSecretItems", (string command, string param, string[] parArray) =>
        {
            foreach (Item item in this.items)
            {
                item.discover();
            }
        }, string.Empty, null);
        EvilConsole.registerCommand("lockAllItems", (string command, string param, string[] parArray) =>
        {
            foreach (Item item in this.items)
            {
                item.@lock();
            }
        }, string.Empty, null);
        EvilConsole.registerCommand("resetAllSecretItems", (string command, string param, string[] parArray) =>
        {
            foreach (Item item in this.items)
            {
                item.resetDiscover();
            }
        }, string.Empty, null);
    }

    /// <summary>
    /// Clears only the lookup, so get returns null for every id until init runs again.
    /// </summary>
    public void reset()
    {
        this.itemsDictionary.Clear();
    }

    public void init()
    {
        this.itemsDictionary.Clear();

        foreach (var item in items)
        {
            // A duplicate id in the inspector list makes Add throw. Clearing first lets init run
            // more than once.
            itemsDictionary.Add(item.id, item);
            item.load();
        }
    }

    /// <summary>
    /// Counts items of the given type still in secret mode, i.e. not yet discovered.
    /// </summary>
    public int getSecretsCount(Item.Type type)
    {
        int count = 0;
        foreach (Item item in this.items)
        {
            if (item.mode == Item.Mode.secret && item.type == type)
            {
                count++;
            }
        }
        return count;
    }

    public Item get(string id)
    {
        if (!itemsDictionary.ContainsKey(id))
        {
            return null;
        }
        return itemsDictionary[id];
    }

    /// <summary>
    /// Exposed in the component's inspector context menu. It locks every item and clears its
    /// discovered flag in the savegame.
    /// </summary>
    [ContextMenu("ResetALL")]
    public void resetAll()
    {
        foreach (Item item in this.items)
        {
            item.@lock();
            item.resetDiscover();
        }
    }

}
