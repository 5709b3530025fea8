/*
 * Asks the assigned marker panel, if any, to update its selection once at start.
 */
using UnityEngine;

public class TORLETRAMarkerSetup : MonoBehaviour {

	public SCMMarkerPanel myMarkerPanel;


	// Use this for initialization
	void Start () {
		if (myMarkerPanel != null)
		{
			myMarkerPanel.updateSelection();
		}

	}

}
