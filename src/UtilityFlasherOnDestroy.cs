/*
 * Cancels any flash FlasherUtility still runs on this GameObject when it is destroyed.
 */
using UnityEngine;

public class UtilityFlasherOnDestroy:MonoBehaviour
{
	private void OnDestroy()
	{
		FlasherUtility.removeFlashing( gameObject );
	}
}
