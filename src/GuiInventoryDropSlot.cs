/*
 * Acts as a drop target that passes the dropped unit to onDropped subscribers and leaves the
 * request untouched when there are none. Any item object placed into it is destroyed.
 */
using UnityEngine;

public class GuiInventoryDropSlot : MonoBehaviour {

  public delegate void OnDropped(GameUnit gu);

  public event OnDropped onDropped;

  public GameUnit gameUnit;

  public void OnNewItem(Transform item) {
    NGUITools.Destroy(item.gameObject);
  }

  /// <summary>
  /// Accepts the drop only when a listener exists; the dragged element must carry a GuiGameUnit.
  /// </summary>
  public void OnDropItem(DropRequest dr) {
    if (onDropped == null)
      return;
    dr.response = true;
    GameUnit gu = dr.element.GetComponent<GuiGameUnit>().gameUnit;

    onDropped(gu);
  }
}
