/*
 * Forwards Unity's OnGUI to the assigned file browser each GUI pass.
 */
using UnityEngine;

public class EvilFileBrowserUpdater : MonoBehaviour {

    public EvilFileBrowser fbrowser = null;
	
	void OnGUI () 
    {
        if (fbrowser != null)
            fbrowser.OnGUI();
	}
}
