/*
 * Passes this object's trigger and collision callbacks up the hierarchy as the same events with an
 * Ex suffix, so a parent script can handle contacts of a child collider.
 */
using UnityEngine;

public class Collidatore : MonoBehaviour
{
	public GameUnitConnector connector;
	
	public void OnTriggerEnter ( Collider other )
	{
		// DontRequireReceiver lets the message go unhandled, with no error, when no ancestor
		// defines the method.
		SendMessageUpwards("OnTriggerEnterEx", other, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnTriggerExit ( Collider other )
	{
		SendMessageUpwards("OnTriggerExitEx", other, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnCollisionEnter ( Collision collision )
	{
		SendMessageUpwards ( "OnCollisionEnterEx", collision, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnCollisionExit ( Collision collision )
	{
		SendMessageUpwards ( "OnCollisionExitEx", collision, SendMessageOptions.DontRequireReceiver);
	}
}
