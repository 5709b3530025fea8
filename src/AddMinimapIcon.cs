/*
 * Places a named icon on the minimap at the object's position once the game has finished loading.
 * The icon is added on Start and again each time a pooled owner, found on this object or its
 * parent, is reactivated. A coroutine checks once per frame until loading is over and a minimap
 * exists.
 */
using UnityEngine;
using System.Collections;

public class AddMinimapIcon : MonoBehaviour {

	public string iconName;

    private void Start()
    {  
        PooledObjectControllerBehaviour pooledObjectBehaviour = GetComponent<PooledObjectControllerBehaviour>();
        if (pooledObjectBehaviour == null)
        {
            pooledObjectBehaviour = GetComponentInParent<PooledObjectControllerBehaviour>();
        }
        if (pooledObjectBehaviour != null)
        {
            // Pooled objects are reused rather than recreated, so this hook adds the icon again at
            // the new position.
            pooledObjectBehaviour.onActivation += onObjectActivated;
        }

        OnSceneLoaded();
    }

    public void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        OnSceneLoaded();
    }

    public void OnSceneLoaded()
    {
        StartCoroutine(AddIcon());
    }

	IEnumerator AddIcon() {
		while(true) {
			if(!GamePlayManager.loading && Minimap.Self!=null) {
				// The position is read when the icon is added, not when the wait began; the loop
				// then ends, so each call adds one icon.
				Minimap.Self.addMapIcon(iconName,transform.position);
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
