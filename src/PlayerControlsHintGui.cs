/*
 * Writes the current bindings of one player into a label, rebuilding the text on enable and once a
 * second from a coroutine that calls OnEnable.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains info about a player's current buttons
/// </summary>
public class PlayerControlsHintGui : MonoBehaviour
{
  public int player = 1;

  void Start()
  {
    StartCoroutine(refreshCoroutine());
  }

  IEnumerator refreshCoroutine()
  {
    while (true)
    {
      yield return Yielders.Get(1);
      OnEnable();
    }
  }

  void OnEnable()
  {
    UILabel label = GetComponent<UILabel>();
    if (label == null)
      label = transform.Find("LABEL").GetComponent<UILabel>();

    // colore di default
    label.color = Color.white;

    var entries = new Dictionary<string, InputEntry>();
    // Only bindings whose id begins with "P", the player number and an underscore are kept; the
    // _Vertical entry, and for keyboards also _Horizontal and _Inventory, must exist or the
    // dictionary indexer throws.
    InputProfileManager.Self.currentProfile.foreachBinding((string id, InputEntry entry) =>
    {
      if (id.StartsWith("P" + player + "_"))
        entries.Add(id, entry);
    });

    InputEntry code = entries["P" + player + "_Vertical"];
    if (EvilInput.getPlayerDevice(player) == LearnDevice.keyboard)
    {
      if (code.key1 != KeyCode.None)
        label.text = convert(code.key1.ToString()) + " " + convert(code.key2.ToString());
      else
        label.text = code.axisMapping;

      code = entries["P" + player + "_Horizontal"];
      if (code.key1 != KeyCode.None)
        label.text += " " + convert(code.key1.ToString()) + " " + convert(code.key2.ToString());
      else
        label.text += code.axisMapping;

      code = entries["P" + player + "_Inventory"];
      label.text += " - " + convert(code.key1.ToString());
    }
    else if (code.axisMapping != null)
    {
      // Controllers show only the first word of the vertical axis mapping, greyed out with a
      // notice when the device is not connected.
      string controllerButton = code.axisMapping.Split(' ')[0];
      label.text = convert(controllerButton);

      if (!EvilInput.deviceConnected(player))
      {
        label.text += " " + CatalogManager.Self["CONTROLS_NOT_CONNECTED"];
        label.color = new Color(0.75f, 0.75f, 0.75f);
      }
    }
    else
    {
      label.text = CatalogManager.Self["CONTROLS_NOT_SET"];
      label.color = new Color(0.75f, 0.75f, 0.75f);
    }
  }


  /// <summary>
  /// Turns key names into short labels: UpArrow and DownArrow give "[^]" and "[v]", None gives
  /// "[nokey]", and any "Joy" becomes "Pad", so JoystickButton0 reads PadstickButton0.
  /// </summary>
  string convert(string s)
  {
    if (s == "UpArrow")
      return "[^]";
    if (s == "DownArrow")
      return "[v]";
    if (s == "LeftArrow")
      return "[<]";
    if (s == "RightArrow")
      return "[>]";

    if (s == "None")
      return "[nokey]";

    s = s.Replace("Joy", "Pad");
    return s;
  }
}
