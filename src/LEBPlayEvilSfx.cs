/*
 * Plays a Group/Sound effect through the audio manager and then fires Propagate, whether or not
 * the sound was positioned.
 */
using UnityEngine;

[System.Serializable]
public class LEBPlayEvilSfx : LEBlock
{
    public override void setup()
    {
    	addProperty("Location",LEBlockPropertyType.PTGameUnit);
    	
    	addProperty("Group",LEBlockPropertyType.PTString);
    	addProperty("Sound",LEBlockPropertyType.PTString);
    	addSocket("Propagate",LESocketType.Multiple,null,LESocketMode.Out);
    }
    
	public override bool onActivate()
	{
		GameUnit loc = getPropertyGameUnit("Location");
		// With a Location unit, the effect plays in 3D at that unit's connector transform. Without
		// one, it plays as a plain effect.
		if(loc != null)
		{
				EvilAudioManager.Self.PlaySFX3D(getPropertyString("Group"),getPropertyString("Sound"),loc.connector.transform,EvilAudioManager.LoopType.NoLoop);
		}
		else
		{
			EvilAudioManager.Self.PlaySFX(getPropertyString("Group"),getPropertyString("Sound"),EvilAudioManager.LoopType.NoLoop);
		}
		
		propagate("Propagate");
		return false;
	}
	
	public override string stringInfo()
	{
		return ("Play Evil Audio Manager Sfx");
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
