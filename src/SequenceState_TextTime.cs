/*
 * Shows a line of text at the top of the screen for a given time, fading it in and out, then
 * advances.
 */
using UnityEngine;

public class SequenceState_TextTime : SequenceState
{
	private float waitTime;
	private float fadeTime = 0.5f;
	private string textToWrite;
	private bool skip=false;
	EvilGuiLabel label;
	
	public SequenceState_TextTime (string text, float time)
	{
		waitTime = time;
		textToWrite = text;
	}
	
	override public void update ()
	{
		if (skip) {
			next ();
		}
	}
	
	override public void resetState ()
	{
		skip=false;
	}
	
	override public void onStateEnter ()
	{
		label=EvilGuiLabel.create("SequenceText."+textToWrite,textToWrite,0.0f,64.0f,null,EvilGuiComponent.Align.Top,EvilGuiComponent.Align.Middle);
		label.setColor(new Color(1.0f,1.0f,1.0f,0.0f));
		Easing.easeFloat(0.0f,1.0f,fadeTime,EasingType.Linear,RenderTimerType.UnityUpdate).setOnEasingProgressFloat
		(
			delegate(Easing es, float val) { label.setColor (new Color (1.0f, 1.0f, 1.0f, val));}
		);
		// The fade-out is delayed by waitTime minus both fades; with waitTime 3 and fadeTime 0.5,
		// the delay is 2 seconds.
		Easing.easeFloat(1.0f,0.0f,fadeTime,EasingType.Linear,RenderTimerType.UnityUpdate).setOnEasingProgressFloat
		(
			delegate(Easing es, float val) { label.setColor (new Color (1.0f, 1.0f, 1.0f, val));}
		).setDelay(waitTime-fadeTime*2.0f);

		
		// A separate easing over the whole waitTime acts as the timer. Its completion sets skip,
		// and update advances on the next frame.
		Easing.easeFloat(0.0f,1.0f,waitTime,EasingType.Linear,RenderTimerType.UnityUpdate).setOnEasingComplete
		(
			delegate(Easing es) { skip = true; }
		);
	}
	
	override public void onStateExit ()
	{
		EvilGui.Self.destroyGui("SequenceText");
	}

	override public void onStateAdded ()
	{}
}
