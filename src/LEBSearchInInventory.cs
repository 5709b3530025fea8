/// <summary>
/// Looks for an item (by its unit name) in the inventory of the player who activated the block (the
/// lead player without a message): in Container, or in every container when Container is empty.
/// </summary>
[System.Serializable]
public class LEBSearchInInventory : LEBlockGameUnitOwned
{
    public override void setup()
    {
        addProperty("Item", LEBlockPropertyType.PTString);
        addProperty("Container", LEBlockPropertyType.PTString);
        addSocket("Found", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("NotFound", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        GameUnit owner = ownerGameUnit;
        bool found = false;

        if (owner != null && owner.rpgUnit != null && owner.rpgUnit.inventory != null)
        {
            Inventory inventory = owner.rpgUnit.inventory;
            string item = getPropertyString("Item");
            string container = getPropertyString("Container");
            if (string.IsNullOrEmpty(container))
            {
                foreach (InventorySlotContainer c in inventory.containers.Values)
                {
                    if (c != null && c.searchItem(item) >= 0)
                    {
                        found = true;
                        break;
                    }
                }
            }
            else if (inventory.containers.ContainsKey(container))
            {
                found = inventory.searchItem(container, item) >= 0;
            }
        }

        propagate(found ? "Found" : "NotFound", false, null);
        return false;
    }

    public override string stringInfo()
    {
        return "SearchInInventory: " + getPropertyString("Item");
    }

    public override void reset(bool reinitialize)
    {
    }
}
