/*
 * Saves and restores the screen resolution and the quality level as one player-preference string,
 * and applies a resolution only when the display lists an exact match for width, height and
 * refresh rate. The saved text is "width,height,fullscreen,refresh", then a newline and the
 * quality level, for example "1920,1080,True,60\n2".
 */
using UnityEngine;

public class ScreenResolution
{
	public static void loadAndApply()
	{
		string savedData = EvilFileSystem.Self.PPGetString ("VideoSettings" , string.Empty);
		string[] lines = savedData.Split('\n');
		if (lines.Length == 0)
			return;
		
		string[] data = lines[0].Split (',');
		// An empty save splits into a single empty field, so the method returns here with nothing
		// applied.
		if (data.Length < 3)
			return;
		
		int width = 0;
		if(!int.TryParse(data [0] , out width))
			return;
		
		int height = 0;
		if(!int.TryParse(data [1] , out height))
			return;
		
		bool fullscreen = false;
		if(!bool.TryParse(data [2] , out fullscreen))
			return;

		//this step is optional in the save file
		int refreshRate = Screen.currentResolution.refreshRate;
		if(data.Length >= 4)
			int.TryParse(data[3] , out refreshRate);

		if(checkCompatibleResolution(width ,height  ,refreshRate))
			Screen.SetResolution (width, height, fullscreen, refreshRate);
		// Quality is applied even when the resolution was rejected, and int.Parse throws if the
		// second line is not numeric.
		if(lines.Length >= 2)
			EvilQualityManager.Self.SetQualityLevel(int.Parse(lines[1]));
	}

	public static void apply(Resolution resolution, bool fullscreen)
	{
		if(checkCompatibleResolution(resolution.width ,resolution.height  ,resolution.refreshRate))
		Screen.SetResolution (resolution.width, resolution.height, fullscreen, resolution.refreshRate);
	}

	public static bool checkCompatibleResolution(int width,int height, int refresh)
	{
		Resolution[] res = Screen.resolutions;
		foreach(Resolution r in res)
		{
			if (r.width == width && r.height == height && r.refreshRate == refresh)
				return true;
		}
		return false;
	}

	public static void saveResolutionAndQuality()
	{
		Resolution current = Screen.currentResolution;
		EvilFileSystem.Self.PPSetString ("VideoSettings" , current.width + "," + current.height + "," + Screen.fullScreen + "," + current.refreshRate + "\n" + QualitySettings.GetQualityLevel());
	}
}
