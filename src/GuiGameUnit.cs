/*
 * Shows a GameUnit's icon in an inventory slot. create spawns the "GuiGameUnit" resource under a
 * parent and chooses a texture, Update shows a stack count for stackable units, and the drag
 * callbacks toggle floating, which GuiInventorySlot reads to choose its background colour.
 */
using UnityEngine;

public class GuiGameUnit : MonoBehaviour {

  public GuiInventorySlot guiInventorySlot;
  public UILabel sizeLabel;
  public GameUnit gameUnit;
  public bool isBusy;
  public bool floating = false;

  void OnDragEnd() {
    floating = false;
  }

  void OnDragStart() {
    floating = true;
  }

  void Update() {

    // The count is the value read through gameUnit[154][155], rounded to the nearest integer;
    // non-stackable units show an empty label.
    if (gameUnit.connector.stackable)
      sizeLabel.text = Mathf.RoundToInt(gameUnit[154][155].asFloat).ToString();
    else
      sizeLabel.text = string.Empty;
  }

  public static GuiGameUnit create(GameUnit gu, GameObject parent) {
    GameObject gi = NGUITools.AddChild(parent, (GameObject)Resources.Load("GuiGameUnit"));
    // Gives the icon a z of -0.1 relative to its parent.
    gi.transform.localPosition = -Vector3.forward * 0.1f;
    GuiGameUnit ggu = gi.GetComponent<GuiGameUnit>();
    ggu.gameUnit = gu;
    // Texture lookup order: "Items/Icons/<value from gu[2][19]>_Icon", then
    // "Preview/<gameUnitName>", then the "MissingObject" texture.
    string path = "Items/Icons/" + gu[2][19].asString + "_Icon";

    Texture2D tex = (Texture2D)Resources.Load(path, typeof(Texture2D));

    if (tex == null) {
      path = "Preview/" + gu.gameUnitName;
      tex = (Texture2D)Resources.Load(path, typeof(Texture2D));
    }
    if (tex == null)
      tex = ResourceManager.loadTexture("MissingObject");

    gi.GetComponent<UITexture>().mainTexture = tex;
    return ggu;
  }

  public void setSlot(GuiInventorySlot _guiInventorySlot) {
    guiInventorySlot = _guiInventorySlot;
  }

}
