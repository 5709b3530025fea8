/*
 * On activation, destroys any GameDialog already open and replaces GameDialog.currentDialog with a
 * fresh one; the block has no properties or sockets and fires nothing.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LEBGameDialog : LEBlock
{
	public LEBGameDialog():base()
	{
		
	}
	
	
	public override void setup()
	{

	}
	
	public override bool onActivate()
	{
		if(GameDialog.currentDialog != null)
		{
			GameDialog.currentDialog.destroy();
		}
		GameDialog.currentDialog = new GameDialog();
		
		return(false);
	}
	
	public override string stringInfo()
	{
		return("GameDialog");
	}
	
	override public void reset(bool reinitialize)
	{
		
	}
}
