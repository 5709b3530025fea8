/*
 * Handles clicks and drags on one displayed inventory item. With the equip button, a click equips
 * or unequips equipment, moves it between the player's and an open stash's default containers, or
 * sets the panel's move source for non-equipment. With the drop button, it sells or drops the item
 * depending on the inventory mode. Start finds the item's GuiGameUnit and the nearest parent
 * inventory panel, and OnClick depends on both.
 */
using UnityEngine;

public class SCMGuiGameUnit : MonoBehaviour
{
    public SCMInventoryPanel panel;
    private GuiGameUnit guiGameUnit;

	void Start ()
    {
        this.guiGameUnit = this.GetComponent<GuiGameUnit>();
        this.panel = this.GetComponentInParent<SCMInventoryPanel>();
    }
	
    private void OnClick()
    {
        // The button-up state of the current frame decides which action the click is; a click
        // while neither button is released does nothing.
        if (this.panel.getPanelOwner().inputPlayer.GetButtonUp("Equip Item"))
            this.pickItem();
        else if (this.panel.getPanelOwner().inputPlayer.GetButtonUp("Drop Item"))
            this.dropItem();
    }

    private void pickItem()
    {
        if (this.guiGameUnit.gameUnit.isTagged("Equipment"))
        {
            InventorySlotContainer container;
            int container_index = -1;
            // Equipment that is already equipped is unequipped wherever it sits.
            if (this.panel.getPanelOwner().isCurrentlyEquipped(guiGameUnit.gameUnit, out container, out container_index))
            {
                this.panel.getPanelOwner().unequipItem(container, container_index);
            }
            else if (SCMInventory.inventoryOpenMode == SCMInventory.InventoryModes.Stash
                && SCMInventory.rightPanelState == SCMInventory.RightPanelState.Stash)
            {
                InventorySlotContainer playerInventory = BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"];
                InventorySlotContainer stashInventory = SCMInventory.currentlyOpenedStash.rpgUnit.inventory["Default"];
                bool temp = false;
                // Searches the player's container first and searches the stash only if the item is
                // not found there. Neither loop stops at its first match.
                for (int i = 0; i < playerInventory.slots.Length; i++)
                {
                    if (playerInventory.slots[i] == this.guiGameUnit.gameUnit)
                    {
                        this.panel.getPanelOwner().equipItemToContainer(playerInventory, i, stashInventory);
                        temp = true;
                    }
                }
                if (!temp)
                {
                    for (int j = 0; j < stashInventory.slots.Length; j++)
                    {
                        if (stashInventory.slots[j] == this.guiGameUnit.gameUnit)
                        {
                            this.panel.getPanelOwner().equipItemToContainer(stashInventory, j, playerInventory);
                        }
                    }
                }
            }
            else
                this.panel.getPanelOwner().equipItem(BelsalorGameplay.sharedInventory.rpgUnit.inventory["Default"], this.guiGameUnit.guiInventorySlot.slot);
        }
        else
            this.panel.setMoveSource(this.guiGameUnit.guiInventorySlot.inventorySlotContainer.containerName, this.guiGameUnit.guiInventorySlot.slot);
    }

    private void dropItem()
    {
        // Stash and Normal both drop the item, and any other mode does nothing.
        switch (SCMInventory.inventoryOpenMode)
        {
            case SCMInventory.InventoryModes.Sell:
                this.panel.getPanelOwner().sellInventoryItem(this.guiGameUnit.gameUnit);
                break;
            case SCMInventory.InventoryModes.Stash:
                this.panel.getPanelOwner().dropInventoryItem(this.guiGameUnit.gameUnit);
                break;
            case SCMInventory.InventoryModes.Normal:
                this.panel.getPanelOwner().dropInventoryItem(this.guiGameUnit.gameUnit);
                break;
        }
    }

    void OnDragStart()
    {
        // Raises the widget's depth by 10 while it is dragged so it draws above its neighbours.
        // OnDragEnd subtracts the same 10, so the two calls must stay paired.
        this.GetComponent<UIWidget>().depth += 10;
		EvilAudioManager.Self.PlaySFX("GLOBAL", "beginItemDrag", EvilAudioManager.LoopType.NoLoop);
    }

    void OnDragEnd()
    {
        this.GetComponent<UIWidget>().depth -= 10;
		EvilAudioManager.Self.PlaySFX("GLOBAL", "dropItemDrag", EvilAudioManager.LoopType.NoLoop);
    }
}
