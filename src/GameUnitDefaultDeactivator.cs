/*
 * Hides this object whenever its pool deactivates it; activation does nothing here.
 */
using UnityEngine;

public class GameUnitDefaultDeactivator : MonoBehaviour {

	void Start () 
	{
		// Requires a PooledObjectControllerBehaviour on the same object, or subscribing throws.
		PooledObjectControllerBehaviour pool = GetComponent<PooledObjectControllerBehaviour>();
		pool.onActivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectActivated);
		pool.onDeactivation += new PooledObjectControllerBehaviour.ObjectActivated(onObjectDeactivated);
	}
	
	void onObjectDeactivated (PooledObjectControllerBehaviour myself) 
	{
		gameObject.SetActive(false);
	}
	
	void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
	
	}
}
