/*
 * Shows one cell of a named container in a unit's inventory. Setting gameUnit registers the slot
 * as a listener on that container, so container must already hold the right key; create and the
 * factory both set it first. OnDestroy unregisters the slot. InventoryRefresh rebuilds the child
 * icon from the container. OnNewItem and OnRemoveItem write drag results into the container, and
 * OnDropItem checks drops against the types both slots accept. Update recolours the background
 * every frame.
 */
using UnityEngine;

public class GuiInventorySlot : MonoBehaviour {

  [HideInInspector]
  public string container = string.Empty;
  private GameUnit _gameUnit;
  public int slot;
  private bool grayed;
  public int grayedCounter;
  [HideInInspector]
  public UISprite myBgSprite;
  /// <summary>
  /// The background colour captured in Awake; it is restored when the slot is empty or its icon is
  /// being dragged.
  /// </summary>
  private Color myColor;
  [HideInInspector]
  public int size;
  private Transform item;

  /// <summary>
  /// The setter registers this slot as a listener whenever a non-null unit is assigned.
  /// </summary>
  public GameUnit gameUnit {
    get {
      return _gameUnit;
    }
    set {
      _gameUnit = value;
      if (_gameUnit != null)
        _gameUnit.rpgUnit.inventory[container].registerListener(this);
    }
  }

  public InventorySlotContainer inventorySlotContainer {
    get {
      return _gameUnit.rpgUnit.inventory[container];
    }
  }



  /// <summary>
  /// container, slot and size are set before gameUnit, so registration uses the right container.
  /// The widget is made square at _size, and InventoryRefresh then fills in any existing item.
  /// </summary>
  public static GuiInventorySlot create(GameUnit gu, string container, int slot, int _size, GameObject parent) {
    GameObject gi = NGUITools.AddChild(parent, (GameObject)Resources.Load("GuiInventorySlot"));
    GuiInventorySlot gguis = gi.GetComponent<GuiInventorySlot>();
    gguis.container = container;
    gguis.slot = slot;
    gguis.size = _size;
    gguis.gameUnit = gu;
    UIWidget wdg = gguis.GetComponent<UIWidget>();
    wdg.width = Mathf.CeilToInt(_size);
    wdg.height = Mathf.CeilToInt(_size);
    gguis.InventoryRefresh();
    return gguis;

  }

  /// <summary>
  /// Destroys any icon already held, stores the dropped unit into this container slot, and points
  /// the icon back to this slot.
  /// </summary>
  public void OnNewItem(Transform item) {
    if (gameUnit == null)
      return;
    if (this.item != null)
      Object.Destroy(this.item.gameObject);
    this.item = item;

    GuiGameUnit ggu = item.GetComponent<GuiGameUnit>();
    GameUnit gu = ggu.gameUnit;
    gameUnit.rpgUnit.inventory[container].addToSlot(gu, slot);
    item.GetComponent<GuiGameUnit>().setSlot(this);
  }

  /// <summary>
  /// Unlinks the icon from this slot and empties the container slot.
  /// </summary>
  public void OnRemoveItem() {
    if (gameUnit == null)
      return;
    if (item != null)
      item.GetComponent<GuiGameUnit>().setSlot(null);
    gameUnit.rpgUnit.inventory[container].removeFromSlot(slot);
    item = null;
  }

  void Awake() {
    myBgSprite = GetComponentInChildren<UISprite>();
    myColor = myBgSprite.color;
  }

  void Update() {
    updateColor();
  }

  void updateColor() {
    grayedCounter = 0;
    if (grayedCounter > 0 && !grayed)
      grayBox();
    if (grayed && grayedCounter == 0)
      ungrayBox();
    // While an item is present, isBusy follows grayed. The background shows the unit's rarity
    // colour unless the icon is floating during a drag, when the plain colour is used.
    if (item != null) {
      GuiGameUnit ggu = item.GetComponent<GuiGameUnit>();
      if (grayed && !ggu.isBusy)
        ggu.isBusy = true;
      if (!grayed && ggu.isBusy)
        ggu.isBusy = false;

      if (!grayed && myBgSprite != null) {
        if (ggu.floating)
          myBgSprite.color = myColor;
        else
          myBgSprite.color = LootSystem.getRarityColor(ggu.gameUnit.connector);
      }
    } else {
      if (!grayed && myBgSprite != null)
        myBgSprite.color = myColor;
    }
  }

  void grayBox() {
    grayed = true;
    if (myBgSprite != null)
      myBgSprite.color = Color.red;
  }

  void ungrayBox() {
    if (myBgSprite != null)
      myBgSprite.color = myColor;

    grayed = false;
  }

  public void OnDestroy() {
    if (gameUnit != null)
      gameUnit.rpgUnit.inventory[container].unregisterListener(this);
  }

  /// <summary>
  /// Always destroys the current icon first. If the container slot is filled, a new icon is built
  /// under the child "Grid" and sized to this slot's widget width.
  /// </summary>
  public void InventoryRefresh() {
    if (item != null)
      Destroy(item.gameObject);
    item = null;
    if (gameUnit.rpgUnit.inventory[container].isFull(slot)) {

      GuiGameUnit ggu = GuiGameUnit.create(gameUnit.rpgUnit.inventory[container].getfromSlot(slot), transform.Find("Grid").gameObject);
      ggu.GetComponent<GuiGameUnit>().setSlot(this);
      item = ggu.transform;
      UIWidget wdg = ggu.GetComponent<UIWidget>();
      int sw = GetComponent<UIWidget>().width;
      wdg.width = sw;
      wdg.height = sw;
    }
    updateColor();
  }

  /// <summary>
  /// Rejects the drop when the slot is grayed or the element lacks a GuiGameUnit. &amp;= keeps any
  /// rejection already set on the request. For an occupied slot, the current occupant must also fit
  /// the dragged icon's source slot, so the two units can swap, and dropping a unit onto the slot
  /// that already holds it is refused.
  /// </summary>
  public void OnDropItem(DropRequest dr) {
    if (grayed) {
      dr.response = false;
      return;
    }
    GuiGameUnit ggu = dr.element.GetComponent<GuiGameUnit>();
    if (ggu == null)
      dr.response = false;
    else {
      dr.response &= gameUnit.rpgUnit.inventory[container].checkType(ggu.gameUnit, slot);
      if (!dr.response)
        return;
      if (gameUnit.rpgUnit.inventory[container].slots[slot] != null) {
        // Example: dragging a unit from bag slot 3 onto an occupied slot here passes only if it
        // fits this slot and the occupant fits bag slot 3.
        dr.response = ggu.guiInventorySlot.gameUnit.rpgUnit.inventory[ggu.guiInventorySlot.container].checkType(gameUnit.rpgUnit.inventory[container].slots[slot], ggu.guiInventorySlot.slot);

        if (ggu.gameUnit == gameUnit.rpgUnit.inventory[container].slots[slot])
          dr.response = false;
      }

    }
  }
}
