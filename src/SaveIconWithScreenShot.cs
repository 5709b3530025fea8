/*
 * Records the given mount point, even a null one, but raises the screenshot flag only when it is
 * non-null.
 */
using UnityEngine;

using Sony.PS4.SaveData.FileOps;
using Sony.PS4.SaveData.Mounting;

public class SaveIconWithScreenShot : MonoBehaviour 
{
	bool doScreenshot;

	MountPoint currentMP;

	public void DoScreenShot(MountPoint mp)
	{
		currentMP = mp;

		if(mp != null)
		{
			doScreenshot = true;
		}
	}
	
	void LateUpdate()
	{
		if(doScreenshot == false)
		{
			return;
		}
	}
	
	public void SaveIcon(MountPoint mp, byte [] pngBytes)
	{
	}
}
