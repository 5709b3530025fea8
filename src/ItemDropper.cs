/*
 * Activates the scene object behind a given unit's connector.
 */
using UnityEngine;

public class ItemDropper : MonoBehaviour {

  public Transform dropPoint;

  public void InventoryDropItem(GameUnit gu) {
    gu.connector.gameObject.SetActive(true);
  }
}
