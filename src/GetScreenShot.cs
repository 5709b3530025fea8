/*
 * DoScreenShot clears screenShotBytes and raises a flag that IsWaiting reports; LateUpdate returns
 * early while the flag is clear.
 */
using UnityEngine;

public class GetScreenShot : MonoBehaviour {

	bool doScreenshot;

	public byte[] screenShotBytes;

	public bool IsWaiting
	{
		get
		{
			bool result = true;
			
			return doScreenshot == result;
		}
	}
	
	public void DoScreenShot()
	{
		screenShotBytes = null;		

		doScreenshot = true;
	}

	void LateUpdate()
	{
		if(doScreenshot == false)
		{
			return;
		}
	}
}
