/*
 * Plays the sound effect named by Group and Sound through the audio manager each time the block is
 * activated.
 */
using UnityEngine;

[System.Serializable]
public class LEBEvilSound : LEBlock
{
    public override void setup()
    {
    	addProperty("Group",LEBlockPropertyType.PTString);
    	addProperty("Sound",LEBlockPropertyType.PTString);
    	addProperty("Loop",LEBlockPropertyType.PTBool);
    }
    
	public override bool onActivate()
	{
		// The effect is always requested with LoopType.NoLoop.
		EvilAudioManager.Self.PlaySFX(getPropertyString("Group"),getPropertyString("Sound"),EvilAudioManager.LoopType.NoLoop);
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("PlaySound: " + getPropertyString("Sound"));
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
