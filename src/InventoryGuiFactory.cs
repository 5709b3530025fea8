/*
 * Builds an inventory window for one named container of a unit from a prefab under "Inventories/".
 * Slots already in the prefab are bound to the unit and container, refreshed and added to the
 * container's GUI list. If the prefab has a ROOT child, the window is centred on (px, py) and a
 * grid of new slots is generated up to the container's capacity, using the dimensions set by
 * setDimensions.
 */
using System;
using UnityEngine;

public class InventoryGuiFactory {
  protected GameUnit myGameUnit;
  protected EvilGuiComponent parentGui;
  /// <summary>
  /// Default layout values, used until setDimensions replaces them.
  /// </summary>
  protected float inventorySlotSize = 64f;
  protected float inventorySlotSpacing = 8f;
  protected float inventoryHeader = 32f;
  protected float inventoryFooter = 32f;
  protected float inventoryHorizontalBorder= 32f;

  public InventoryGuiFactory(GameUnit unit) {
    myGameUnit = unit;
  }

  public void setDimensions(float slotSize, float slotSpacing, float headerSize, float footerSize, float horizontalBorder) {
    inventorySlotSize = slotSize;
    inventorySlotSpacing = slotSpacing;
    inventoryHeader = headerSize;
    inventoryFooter = footerSize;
    inventoryHorizontalBorder = horizontalBorder;
  }

  /// <summary>
  /// Returns null when the container lookup yields null; otherwise it returns the window's
  /// transform.
  /// </summary>
  public Transform createInventoryGui(GameObject gui, String containerName, float px, float py, string prefab, int inventoryCols = 4, int inventoryRows = 2) {
    GameObject inventoryWindow = NGUITools.AddChild(gui, (GameObject)Resources.Load("Inventories/" + prefab));
    UIWidget img = inventoryWindow.GetComponent<UIWidget>();
    InventorySlotContainer iscontainer = myGameUnit.rpgUnit.inventory.containers[containerName];
    if (iscontainer == null)
      return null;

    // Example: 4 columns, 2 rows, size 64 and spacing 8 give a width of 64*4+8*3 = 280 and a
    // height of 64*2+8 = 136.
    float iheight = inventorySlotSize * inventoryRows + inventorySlotSpacing * (inventoryRows - 1);
    float iwidth = inventorySlotSize * inventoryCols + inventorySlotSpacing * (inventoryCols - 1);
    foreach (GuiInventorySlot ggi in img.transform.GetComponentsInChildren<GuiInventorySlot>()) {
      ggi.container = containerName;
      ggi.gameUnit = myGameUnit;
      ggi.InventoryRefresh();
      iscontainer.addGUIslotToList(ggi);
    }

    foreach (GuiInventoryDropSlot gids in img.transform.GetComponentsInChildren<GuiInventoryDropSlot>()) {
      gids.gameUnit = myGameUnit;
    }

    Transform root = inventoryWindow.transform.Find("ROOT");
    if (root != null) {
      // Subtracts half the width and adds half the height because slots are laid out rightward and
      // downward, with negative y, from this corner.
      img.transform.localPosition = new Vector3(px - iwidth / 2f, py + (iheight / 2f), 0);


      Transform handler = inventoryWindow.transform.Find("HANDLER");
      handler.GetComponent<UIWidget>().width = Mathf.CeilToInt(iwidth);
      handler.GetComponent<UIWidget>().height = Mathf.CeilToInt(iheight);
      // Slot s1 goes to column s1 % cols and row s1 / cols. Example: s1 = 5 with 4 columns lands
      // at (72, -72). Slots beyond cols*rows continue in further rows below.
      for (int s1 = 0; s1 < iscontainer.capacity; s1++) {
        float ix = (inventorySlotSize + inventorySlotSpacing) * (s1 % inventoryCols);
        float iy = (inventorySlotSize + inventorySlotSpacing) * (s1 / inventoryCols);
        GuiInventorySlot ivs = GuiInventorySlot.create(myGameUnit, containerName, s1, (int)inventorySlotSize, root.gameObject);
        ivs.transform.localPosition = new Vector3(ix, -iy, 0);
      }
    }
    return img.transform;
  }

  public void destroyInventoryGui(EvilGuiComponent inventoryGui) {
    EvilGui.Self.destroyGuiComponent(inventoryGui.guiID, inventoryGui.name);
  }

}
