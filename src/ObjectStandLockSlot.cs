/*
 * Keeps one item locked on a stand until a character unlocks it by taking it, paying its price
 * when the stand is Paid. The first item spawns lazily on the first Update, once the connector is
 * fetched. For the refilling types, picked items are added to controlledObjects, and Update spawns
 * a replacement after spawnCooldown while fewer than maxObjects are counted.
 * SpawnMaxNumberAndRefill removes an item from the count when its pooled object deactivates, so
 * the stand can refill indefinitely. SpawnMaxNumberOfItems never removes them, so the stand runs
 * out after maxObjects picks. The events fire on stock changes, using shownEmpty so that each
 * empty or restocked state is announced once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectStandLockSlot : MonoBehaviour
{
    public delegate void ObjectStandEvent();
    public event ObjectStandEvent itemPicked;
    public event ObjectStandEvent itemRefilled;
    public event ObjectStandEvent outOfStock;
    public event ObjectStandEvent maxLimitReached;
    public event ObjectStandEvent restocked;

    public enum RefillType { SpawnOneItem = 0, SpawnMaxNumberOfItems = 1, SpawnMaxNumberAndRefill = 2 }
    public enum StandType { Free = 0, Paid = 1, NONE = 2 } // NONE: the slot sells nothing, e.g. a shopkeeper


    public ObjectStandLockSlot.StandType standType;
    public ObjectStandLockSlot.RefillType refillType;
    public string specificAutoTieredLoot;
    public string specificFixedTierLoot;
    public float spawnCooldown;
    public int maxObjects;
    public string priceString;
    public bool isKeySpawner;
    /// <summary>
    /// Only created for the refilling types; it stays null for SpawnOneItem, so every access first
    /// checks refillType.
    /// </summary>
    List<ObjectController> controlledObjects;

    public Transform itemSpawnPoint;
    protected string loot;
    protected int tier;
    GameUnitConnector connector;
    protected ObjectController lockedObject;
    float countDown;
    /// <summary>
    /// Records that the empty or full state has already been announced, so each event fires once
    /// per transition.
    /// </summary>
    bool shownEmpty;

    public void onObjectActivated()
    {
        // Clearing the connector on pool deactivation makes init fetch it and spawn a fresh item
        // when the stand is reused.
        GetComponent<PooledObjectControllerBehaviour>().onDeactivation += delegate (PooledObjectControllerBehaviour myself)
        {
            connector = null;
        };
    }

    /// <summary>
    /// Subscribed only by lockObject for SpawnMaxNumberAndRefill. It frees a slot in the count when
    /// a taken item's pooled object deactivates, and then unsubscribes itself.
    /// </summary>
    public void onObjectControllerDeactivated(PooledObjectControllerBehaviour mySelf)
    {
        var oc = mySelf.GetComponent<ObjectController>();
        if(refillType != ObjectStandLockSlot.RefillType.SpawnOneItem)
        {
            controlledObjects.Remove(oc);
        }
        mySelf.onDeactivation -= onObjectControllerDeactivated;
    }

    void Awake()
    {
        if (itemSpawnPoint == null)
            itemSpawnPoint = transform;
        if (refillType != ObjectStandLockSlot.RefillType.SpawnOneItem)
        {
            controlledObjects = new List<ObjectController>();
        }

        if(isKeySpawner)
        {
            itemRefilled += delegate()
            {
                GuiMessagePanel.Self.setGuiMessage(CatalogManager.Self["KEY_RESPAWNED"]);
                EvilAudioManager.Self.PlaySFX("GLOBAL", "GuiMessageDefault", EvilAudioManager.LoopType.NoLoop);
            };
        }
    }

    void Update()
    {
        init();

        // A single-item stand never refills; after its item is taken it just announces out of
        // stock once.
        if (refillType == ObjectStandLockSlot.RefillType.SpawnOneItem)
        {
            if (lockedObject == null)
            {
                if(!shownEmpty)
                {
                    if(outOfStock != null) outOfStock();
                    shownEmpty = true;
                }
            }
            return;
        }
            
        if (lockedObject == null)
        {
            // With maxObjects 3, a fourth item is never spawned while three taken items are still
            // counted.
            if (controlledObjects.Count < maxObjects)
            {
                if (shownEmpty)
                {
                    if (restocked != null)
                        restocked();
                }
                shownEmpty = false;

                // countDown is set by lockObject on every spawn and reset here again, so
                // replacements come at most once per spawnCooldown.
                if(countDown < 0)
                {
                    spawnObject();
                    if (itemRefilled != null)
                        itemRefilled();
                    countDown = spawnCooldown;
                }

                countDown -= EvilTimer.gameplayTimer.deltaTime;
            }
            else
            {
                // A full count means out of stock for a one-time stand, and a limit reached for a
                // refilling stand.
                if (!shownEmpty)
                {
                    if(refillType == ObjectStandLockSlot.RefillType.SpawnMaxNumberOfItems)
                    {
                        if (outOfStock != null)
                            outOfStock();
                    }
                    if(refillType == ObjectStandLockSlot.RefillType.SpawnMaxNumberAndRefill)
                    {
                        if (maxLimitReached != null)
                            maxLimitReached();
                    }
                    shownEmpty = true;
                }
            }
        }
    }

    public void init()
    {
        // A non-null connector marks the stand as set up, so this runs once per activation.
        if(connector != null)
            return;

        connector = this.GetComponent<GameUnitConnector>();
        spawnObject();
    }

    public void spawnObject()
    {
        string itemName;

        //se especifica um fixedTier, usa o fixedTier
        if (String.IsNullOrEmpty(specificFixedTierLoot))
        {

            tier = BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier;

            // se nao foi especificado um autotiered, entao tenta fornecer o loot baseado no level que o player esta
            if (String.IsNullOrEmpty(this.specificAutoTieredLoot))
            {

                loot = connector.gameUnit.rpgUnit.objectStats[7][180].asString;
                List<string> spawnList = DropPreset.rollPreset(loot, tier, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, -1);

                // An empty roll spawns nothing and leaves the stand without a locked item.
                if (spawnList == null || spawnList.Count < 1)
                {
                    return;
                }

                itemName = spawnList[0];


            }
            else // se foi especificado um autotiered, entao usa os tiers para escolher o loot
            {
                itemName = specificAutoTieredLoot + tier;
            }
        }
        else // caso tenha sido especificado um fixedtier, usa o fixedtier  
        {
            itemName = specificFixedTierLoot;
        }

        // itemName is passed by ref, so the setup extraction may change the name used for
        // spawning.
        SceneManager.PostSpawnGameUnitSetup setup = LootSystem.magicEquipmentSetupExtraction(ref itemName);
        GameUnit gameUnit = SceneManager.Self.addGameUnit(itemName, itemSpawnPoint.position, Quaternion.identity, setup);


        if (gameUnit == null)
        {
            Debug.LogError("Cant create gameUnit: " + itemName);
            return;
        }

        // The new item becomes the locked item of this stand.
        lockObject(gameUnit.connector.GetComponent<ObjectController>());
    }

    public ObjectController getObject()
    {
        return lockedObject;
    }

    public bool canUnlock(CharacterController sender)
    {
        // Only Paid stands cost money; Free and NONE stands always allow unlocking.
        if(standType == ObjectStandLockSlot.StandType.Paid)
        {
            if (isFreeItem)
                return true;

            return sender.money >= requestPrice(sender.connector);
        }
        return true;
    }

    public bool requestUnlock(CharacterController sender)
    {
        if(canUnlock(sender))
        {
            if(standType == ObjectStandLockSlot.StandType.Paid)
            {
                if (isFreeItem)
                {
                    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "freeItem", transform, EvilAudioManager.LoopType.NoLoop);
                }
                else
                {
                    sender.money -= requestPrice(sender.connector);
                    EvilAudioManager.Self.PlaySFX3D("3DSOUND", "cashSound", transform, EvilAudioManager.LoopType.NoLoop);
                }

                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Item_Purchase", lockedObject.myTransform.position, Quaternion.identity);
            }

            // The taken item starts counting toward maxObjects.
            if(refillType != ObjectStandLockSlot.RefillType.SpawnOneItem)
            {
                controlledObjects.Add(lockedObject);
            }
            lockedObject.resetLockState();
            // Clearing the lock lets Update start the refill countdown.
            lockedObject = null;

            if (itemPicked != null)
                itemPicked();

            return true;
        }
        else
        {
            // Only a Paid stand with too little money reaches here.
            FlyingNumbersGui.createOnomatopoeia(sender.characterPrefab.flyingNumbers.position, CatalogManager.Self["NOT_ENOUGH_MONEY"], GameOptions.Self.dodgeAuxColor);
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", "cantBuyItem", transform, EvilAudioManager.LoopType.NoLoop);
            return false;
        }
    }

    public void lockObject(ObjectController obj)
    {
        if(obj == null)
            return;

        // For the refilling types, every newly locked item restarts the spawn countdown.
        if(refillType != ObjectStandLockSlot.RefillType.SpawnOneItem)
        {
            if(refillType == ObjectStandLockSlot.RefillType.SpawnMaxNumberAndRefill)
            {
                var obv = obj.GetComponent<PooledObjectControllerBehaviour>();
                obv.onDeactivation += onObjectControllerDeactivated;
            }

            countDown = spawnCooldown;
        }

        lockedObject = obj;
        obj.setLockState(this);
    }

    public string requestPriceString(GameUnitConnector requestingGuc)
    {
        // Returns a dash when the stand holds no item.
        if(lockedObject != null && lockedObject.connector != null)
        {
            if(isFreeItem)
                return "[salame] " + CatalogManager.Self["FREEITEM"];
            else
                return "[salame] " + NumberPrefixCorrector.fixValue(requestPrice(requestingGuc));
        }

        return "[salame] -";
    }

    public int requestPrice(GameUnitConnector requestingGuc)
    {
        if (lockedObject != null && lockedObject.connector != null)
        {
            // The price is the requester's multiplier times the item's base price, rounded. For
            // example, 1.2 * 50 gives 60.
            return Mathf.RoundToInt(requestingGuc[10000][78].asFloat*lockedObject.connector[7][115].asInt);
        }

        return 0;
    }

    public bool isFreeItem
    {
        get{
            // Only the first item of a SpawnMaxNumberOfItems stand can be free, and only while the
            // free-item flag holds and the item's name does not start with "lifePill". The
            // refillType test comes before controlledObjects is read, so the list is never touched
            // while it is null.
            return Belief_FreeFirstDispenserItemScript.hasFreeItem && refillType == ObjectStandLockSlot.RefillType.SpawnMaxNumberOfItems && controlledObjects.Count == 0 && !lockedObject.connector.gameUnit.gameUnitName.StartsWith("lifePill");
        }
    }
}
