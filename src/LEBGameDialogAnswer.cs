/*
 * Adds one answer to the dialog in GameDialog.currentDialog and fires "Selected" when that answer
 * is picked. The Enabled property gates activation. When UseInputSocket is true, Enable and
 * Disable input sockets are added to switch Enabled at runtime, and changing UseInputSocket
 * rebuilds them through updateBlock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LEBGameDialogAnswer : LEBlock
{
	public LEBGameDialogAnswer():base()
	{
		
	}
	
	public override void setup()
	{
		addSocket("Selected",LESocketType.Multiple);
		
		addProperty("UseInputSocket",LEBlockPropertyType.PTBool,false);
		properties["UseInputSocket"].canLinkVaraible = false;
		
		addProperty("Text",LEBlockPropertyType.PTCatalog);

		updateBlock();
	}
	
	/// <summary>
	/// Removes Enabled and both input sockets, disconnecting existing links first, then adds them
	/// back so the block's shape matches UseInputSocket; Enabled is re-added with true as its
	/// default.
	/// </summary>
	void updateBlock()
	{
		if(properties.ContainsKey("Enabled"))
		{
			properties.Remove("Enabled");
		}
		if(sockets.ContainsKey("Enable"))
		{
			sockets["Enable"].disconnect();
			sockets.Remove("Enable");
		}
		if(sockets.ContainsKey("Disable"))
		{
			sockets["Disable"].disconnect();
			sockets.Remove("Disable");
		}
		addProperty("Enabled",LEBlockPropertyType.PTBool,true);
		if(getPropertyBool("UseInputSocket"))
		{
			addSocket("Enable",LESocketType.Multiple,null,LESocketMode.In);
			addSocket("Disable",LESocketType.Multiple,null,LESocketMode.In);
		}
	}
	
	public override bool onActivate()
	{
		if(!getPropertyBool("Enabled"))
		{
			return(false);
		}
		if(GameDialog.currentDialog==null)
		{
			return(false);
		}
		// The delegate runs later, when the player picks this answer, so activation itself returns
		// false without firing anything.
		GameDialog.currentDialog.addAnswer(getPropertyCatalog("Text"),
		                                   delegate() {
			propagate("Selected",false,null);
		});
		return(false);
	}
	
	public override void onInputSocket(string name, object value)
	{
		if(name=="Enable")
		{
			properties["Enabled"].boolValue=true;
		}
		if(name=="Disable")
		{
			properties["Enabled"].boolValue=false;
		}
	}
	
	public override void onPropertyValueChange(string name)
	{
		if(name=="UseInputSocket")
		{
			updateBlock();
		}
	}
	
	public override string stringInfo()
	{
		return("Answer: " + getPropertyString("Text"));
	}
	
	override public void reset(bool reinitialize)
	{
		
	}
}
