/*
 * Makes a UILabel alternate between its starting text in white and blinkText in blinkColor,
 * switching every half second of the interface timer while blinkText is non-empty. Clearing
 * blinkText puts the starting text back. Start must capture the starting text before any blinking
 * begins.
 */
using UnityEngine;

public class ControlsGuiLabel : MonoBehaviour
{
	public string blinkText
	{
		get
		{
			return this._blinkText;
		}
		set
		{
			this._blinkText = value;
			// Setting last to -1 makes the next Update switch state at once, as long as the timer
			// reads above -0.5.
			this.last = -1f;
		}
	}

	private void Start()
	{
		this.label = base.GetComponent<UILabel>();
		this.originalText = this.label.text;
		this.last = EvilTimer.interfaceTimer.time;
	}

	private void Update()
	{
		if (this.blinkText != string.Empty)
		{
			if (EvilTimer.interfaceTimer.time - this.last > this.delta)
			{
				this.last = EvilTimer.interfaceTimer.time;
				// i flips between 0 and 1, so the label shows the starting text and the blink text
				// in turn.
				this.i++;
				if (this.i > 1)
				{
					this.i = 0;
				}
				if (this.i == 0)
				{
					this.label.text = this.originalText;
					this.label.color = Color.white;
				}
				else
				{
					this.label.text = this.blinkText;
					this.label.color = this.blinkColor;
				}
			}
		}
		else if (this.label.text != this.originalText)
		{
			this.label.text = this.originalText;
			this.label.color = Color.white;
		}
	}

	private Color blinkColor = Color.green;

	private string _blinkText = string.Empty;

	private string originalText;

	private UILabel label;

	private float delta = 0.5f;

	private float last;

	private int i;
}
