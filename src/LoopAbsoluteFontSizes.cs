/*
 * Drives a sibling UILabel's font size from sizes given for a 1080-pixel-tall screen, scaling them
 * by the real screen height and alternating between the main and switched size every period
 * seconds of gameplay time.
 */
using UnityEngine;

public class LoopAbsoluteFontSizes : MonoBehaviour
{
  // absolute font size units that i want to use
  public int mainAbsouteFontSize;
  public int switchedAbsouteFontSize;
  public float period;
  public bool debug;
  public int currentSizeAbsEquivalent;

  UILabel label;
  float lastSwitch = 0;
  bool switched = false;

  void Awake()
  {
    label = GetComponent<UILabel>();
    // With mainAbsouteFontSize 40 and a 540 px tall screen, 40 * 0.5 gives a 20 px font.
    label.fontSize = Mathf.RoundToInt(mainAbsouteFontSize * (Screen.height / 1080f));
  }

  void Update()
  {
    // check period and switch size
    if (EvilTimer.gameplayTimer.time > lastSwitch + period)
    {
      lastSwitch = EvilTimer.gameplayTimer.time;
      switchSize();
    }

    if (!debug)
      return;

    currentSizeAbsEquivalent = Mathf.RoundToInt(GetComponent<UILabel>().fontSize * (1080f / Screen.height));
  }


  private void switchSize()
  {
    switched = !switched;
    if (switched)
      label.fontSize = Mathf.RoundToInt(switchedAbsouteFontSize * (Screen.height / 1080f));
    else
      label.fontSize = Mathf.RoundToInt(mainAbsouteFontSize * (Screen.height / 1080f));
  }
}
