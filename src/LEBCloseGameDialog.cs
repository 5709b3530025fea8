/*
 * When activated, clears the Say block's remembered listener and closes GameDialog.currentDialog,
 * either at once or through a closing easing as chosen by Immediate, then fires "closed"; if there
 * is no current dialog, nothing closes and "closed" never fires.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LEBCloseGameDialog : LEBlock
{
	public LEBCloseGameDialog():base()
	{
		
	}
	
	public override void setup()
	{
		addProperty("Immediate", LEBlockPropertyType.PTBool, true);
		
		addSocket("closed",LESocketType.Multiple);
	}
	
	public override bool onActivate()
	{
		UnityEngine.Debug.LogError("NON E' PIU NECESSARIO USARE IL CLOSE DIALOG!");
		LEBGameDialogSay.lastListenerGu = null;
		if(GameDialog.currentDialog != null)
		{
			if(getPropertyBool("Immediate"))
			{
				GameDialog.currentDialog.closeImmediate(true);
				propagate("closed",false,null);
			}
			else
			{
				// In this branch "closed" fires only when the closing easing completes, not during
				// activation.
				GameDialog.currentDialog.close(true).setOnEasingComplete( delegate(Easing es) {
						propagate("closed",false,null);
					});
			}
		}
		return(false);
	}
	
	public override string stringInfo()
	{
		return("Close Dialog");
	}
	override public void reset(bool reinitialize)
	{
		
	}
}
