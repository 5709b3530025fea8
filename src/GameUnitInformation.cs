/*
 * Holds how a game unit is spawned: a creation callback that takes the stats, the original stats,
 * the unit type, spawn tags, spawn logic, an AI override flag and a prefab path. manualOnSpawn is
 * given an already created unit and applies the tags, the override flag and, unless the override
 * is set, the spawn logic to it. The three setup methods build inventory containers on an RPGUnit
 * and tag each slot with the item kinds it belongs to.
 */
using UnityEngine;

public class GameUnitInformation
{
    public delegate void CreateGameUnit(TorletraStatsContainer statsContainer);

    public CreateGameUnit createGameUnit;

    public TorletraStatsContainer originalStatsContainer;

    public RPGUnit.RpgUnitType rpgUnitType;

    public string[] onSpawnTags;
    public string onSpawnLogic;

    public bool overrideDefaultAI;

    public string prefabPath = string.Empty;

    public void manualOnSpawn(GameUnit selfGameUnit)
    {
        if (onSpawnTags != null)
            for (var i = 0; i < onSpawnTags.Length; i++)
                selfGameUnit.tag(onSpawnTags[i]);

        selfGameUnit.overrideDefaultAI = overrideDefaultAI;

        // Spawn logic is applied only when the default AI is kept, and a null onSpawnLogic leaves
        // the unit's logic untouched.
        if (selfGameUnit.overrideDefaultAI == false)
            if (onSpawnLogic != null)
                selfGameUnit.setLogic(onSpawnLogic);
    }

    public void setupNpcCharacterInventory(RPGUnit unit)
    {
        // NPCs get only the seven-slot equipment container with no belt; slots 4 and 6 both carry
        // the trinket tag.
        RPGUnit.addInventoryContainer(unit, "Equipment", 7);
        RPGUnit.setInventorySlotTags(unit, "Equipment", 0, "EquipmentHat");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 1, "EquipmentItem");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 2, "EquipmentChest");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 3, "EquipmentOffhand");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 4, "EquipmentTrinket");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 5, "EquipmentPants");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 6, "EquipmentTrinket");
    }

    public void setupCharacterInventory(RPGUnit unit)
    {
        // Equipment
        RPGUnit.addInventoryContainer(unit, "Equipment", 7);
        RPGUnit.addInventoryContainer(unit, "Belt", 3);

        // Setup Slot Tags
        RPGUnit.setInventorySlotTags(unit, "Equipment", 0, "EquipmentHat");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 1, "EquipmentItem");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 2, "EquipmentChest");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 3, "EquipmentOffhand");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 4, "EquipmentTrinket");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 5, "EquipmentPants");
        RPGUnit.setInventorySlotTags(unit, "Equipment", 6, "EquipmentTrinket");

        // Belt
        RPGUnit.setInventorySlotTags(unit, "Belt", 0, "EquipmentItem,EquipmentOffhand");
        RPGUnit.setInventorySlotTags(unit, "Belt", 1, "EquipmentItem,EquipmentOffhand");
        RPGUnit.setInventorySlotTags(unit, "Belt", 2, "EquipmentItem,EquipmentOffhand");
    }

    public void setupSharedInventory(RPGUnit unit)
    {
        RPGUnit.addInventoryContainer(unit, "Default", 36);
    }
}
