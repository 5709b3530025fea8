/*
 * Cycles a UILabel through the parts of its text separated by "<br>", fading each in and out on a
 * fixed period, and enables a sibling UIButton when the current part carries a "<link>" address.
 * OnLabelTextChange or changeLabeltext loads the lines, setupLabel prepares the current part,
 * Update fades and advances it, and onButton opens the stored address.
 */
using UnityEngine;

public class NewsFader : MonoBehaviour
{
  public float changeTime = 5f;
  public float fadeTime = 0.2f;

  string[] lines;
  UILabel label;

  // per link web
  UIButton button;

  int currentI = 0;
  float lastChangeTime = 0;
  bool lineChanged = false;

  // link a sito web proposto per saperne di piu'
  string link = string.Empty;

  void Awake()
  {
    label = GetComponent<UILabel>();
    button = GetComponent<UIButton>();
  }

  public void OnLabelTextChange()
  {
    lines = label.text.Split(new string[] { "<br>" }, System.StringSplitOptions.RemoveEmptyEntries);
    currentI = 0;
    setupLabel();
  }

  public void changeLabeltext(string text)
  {
    lines = text.Split(new string[] { "<br>" }, System.StringSplitOptions.RemoveEmptyEntries);
    currentI = 0;
    setupLabel();
  }

  void setupLabel()
  {
    if (lines.Length == 0)
    {
      lines = null;
      link = string.Empty;
      button.enabled = false;
      return;
    }

    // Makes the next Update restart the timer, so each line's timing begins on the frame it is
    // first drawn.
    lineChanged = true;

    // esaminiamo label se ha una linea secondaria per un sito web
    var splitSet = lines[currentI].Split(new string[] { "<link>" }, System.StringSplitOptions.None);
    string text = splitSet[0];
    link = string.Empty; // reset
    if (splitSet.Length >= 2)
    {
      button.enabled = true;
      link = splitSet[1];
    }
    else
    {
      button.enabled = false;
    }

    label.text = text;
  }

  void Update()
  {
    if (lines == null)
    {
      label.text = string.Empty;
      setLabelColorAlpha(0);
      return;
    }

    if (lineChanged)
    {
      lineChanged = false;
      lastChangeTime = Time.time;
    }

    // With changeTime 5 and fadeTime 0.2, dt from 0 to 0.2 fades in, up to 4.8 stays opaque, up to
    // 5 fades out, and beyond 5 the next line is loaded, wrapping to the first after the last; a
    // single line never fades out.
    float dt = Time.time - lastChangeTime;
    if (dt <= fadeTime)
    {
      float partialTime = dt / fadeTime;
      setLabelColorAlpha(partialTime);

    }
    else if (dt < changeTime - fadeTime || lines.Length == 1)
    {
      setLabelColorAlpha(1);
    }
    else if (dt <= changeTime)
    {
      float partialTime = (dt - (changeTime - fadeTime)) / fadeTime;
      setLabelColorAlpha(1 - partialTime);

    }
    else
    {
      setLabelColorAlpha(0);
      ++currentI;
      if (currentI >= lines.Length)
      {
        currentI = 0;
      }
      setupLabel();
      return;
    }
  }

  // bottone premuto
  public void onButton()
  {
    // controllo per link esterno
    if (link != string.Empty)
    {
      Application.OpenURL(link);
    }
  }

  void setLabelColorAlpha(float alpha)
  {
    var color = label.color;
    color.a = alpha;
    label.color = color;
  }


}
