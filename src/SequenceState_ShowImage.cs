/*
 * Shows an image with a captioned dialog panel as a sequence step. It fades the image in on entry
 * and waits for a tap to fade it out and move on.
 */
using UnityEngine;
using Rewired;

public class SequenceState_ShowImage : SequenceState
{
	private EvilGuiImage img;
	private string prefix;
	private bool exit = false;
	
	
	public SequenceState_ShowImage (string _prefix, string image, string text)
	{
		prefix = _prefix;
		
		var texture = ResourceManager.loadTexture (image);
		
		// Names get a random suffix from 1 to 999 under the prefix. The panel is a child of the
		// image, and the label is a child of the panel.
		img = EvilGuiImage.create (prefix + ".IMG_" + UnityEngine.Random.Range (1, 1000), texture, 0.0f, -0.06f, -1.0f, 0.8f, null, EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Middle);
		
		img.setCoordsType (EvilGuiComponent.CoordsType.Relative);
		img.zorder += 100;
		img.gatherClicks = true;
		
		var panel = EvilGuiPanel.create (prefix + ".PNL_" + UnityEngine.Random.Range (1, 1000), 0.0f, -0.17f, 1.0f, 0.2f, img, EvilGuiComponent.Align.Bottom, EvilGuiComponent.Align.Middle);
		panel.setCoordsType (EvilGuiComponent.CoordsType.Relative);
		panel.setSkin ("Dialog_Box");
		
		var textDisplayed = text;
		
		var label = EvilGuiLabel.create (prefix + ".TXT_" + UnityEngine.Random.Range (1, 1000), textDisplayed, 0.03f, 0.06f, panel);
		label.setCoordsType (EvilGuiComponent.CoordsType.Relative);
		label.setSkin ("Dialog_Label");
		label.setAlignment (EvilGuiComponent.Align.Middle, EvilGuiComponent.Align.Left);
		label.setFontSize (0.2f);
		
		// Starts fully transparent so that onStateEnter's appear fades it in.
		img.setAlpha (0.0f, true);
	}
	
	override public void update ()
	{
		foreach (GestureSample gesture in GesturesTracker.getGestures()) {
			if (gesture.GestureType == GestureType.Tap) {
				// The image is destroyed and exit is set only when the 0.2 second fade ends; the
				// step advances on the next update after that.
				img.disappear (0.2f).setOnEasingComplete (delegate(Easing es) { 
					if (img != null) {
						EvilGui.Self.destroyGuiComponent (prefix, img.name);
					}
					exit = true;
				});
			}
		}
		
		if (exit) {
			next ();
		}
	}
	
	override public void resetState ()
	{}
	
	override public void play ()
	{
		img.appear (0.2f);
	}
	
	override public void pause ()
	{}
	
	
	override public void onStateEnter ()
	{
		img.appear (0.2f);
	}
	
	override public void onStateExit ()
	{}
	
	override public void onStateAdded ()
	{}
}
