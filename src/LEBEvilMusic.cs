/*
 * Controls background music through the audio manager. On activation it can first remember the
 * current track. It then stops the music, replays the remembered track or plays the named Music
 * track, with that order of precedence.
 */
using UnityEngine;

[System.Serializable]
public class LEBEvilMusic : LEBlock
{
    public override void setup()
    {
    	addProperty("Stop",LEBlockPropertyType.PTBool);
    	addProperty("PlaySaved",LEBlockPropertyType.PTBool);
    	addProperty("Music",LEBlockPropertyType.PTString);
    	addProperty("Loop",LEBlockPropertyType.PTBool);
    	addProperty("SaveOldMusic",LEBlockPropertyType.PTBool);
    }
    
    /// <summary>
    /// This field is static, so a track saved by one block can be replayed by any other.
    /// </summary>
    public static string oldMusic;
    
	public override bool onActivate()
	{
		// Saving happens before any stop or play, so the track that was running beforehand is the
		// one kept.
		if(getPropertyBool("SaveOldMusic"))
		{
			oldMusic = EvilAudioManager.Self.currentMusicName;
		}
		
		if(getPropertyBool("Stop"))
		{
			EvilAudioManager.Self.StopMusic();
		}
		else if(getPropertyBool("PlaySaved"))
		{
			// Nothing plays when no track has been saved yet.
			if(!string.IsNullOrEmpty(oldMusic))
			{
				EvilAudioManager.Self.PlayMusic(oldMusic,getPropertyBool("Loop"),false);
			}
		}
		else
		{
			string name = getPropertyString("Music");
			if(!string.IsNullOrEmpty(name))
			{
				EvilAudioManager.Self.PlayMusic(name,getPropertyBool("Loop"),false);
			}
		}
		
		return false;
	}
	
	public override string stringInfo()
	{
		return ("PlayMusic: " + getPropertyString("Music"));
	}
	
	public override void reset(bool reinitialize)
	{
	}
}
