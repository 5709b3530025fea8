/*
 * Hides a roof's renderer while a player is reported inside, and shows it again once 0.5 seconds
 * of gameplay time pass without a new report. Hiding and showing carry down to the listed child
 * roofs through parentHidden, and a roof hidden by its parent pauses its own countdown.
 */
using UnityEngine;

public class RoofHidingManager : MonoBehaviour {

	public RoofHidingManager[] childRoofs;
    float reappearTimer;
    bool roofHidden;
    bool parentHidden
    {
        get { return _parentHidden; }
        set
        {
            _parentHidden = value;

            if (_parentHidden)
                hideRoof();
            else
                showRoof();
        }
    }
    bool _parentHidden;
    Renderer myRenderer;

    void Awake () {
        myRenderer = GetComponent<Renderer>();

        Collider myCollider = GetComponent<Collider>();

        if (myCollider != null)
           myCollider.isTrigger = true;

        if (gameObject.layer != GameOptions.roofLayer)
        {
            Debug.LogError("Roof not in the Roof Layer!");
        }
	}
	
	void Update () {
        // A roof hidden by its parent skips its countdown until the parent shows it again.
        if (parentHidden)
            return;

        if(roofHidden)
        {
            reappearTimer -= EvilTimer.gameplayTimer.deltaTime;

            if(reappearTimer <= 0.0f)
            {
                showRoof();
            }
        }
	}

    public void registerPlayerInside()
    {
        // Each call restarts the 0.5 second countdown, so steady calls keep the roof hidden.
        reappearTimer = 0.5f;

        if (!roofHidden)
            hideRoof();
    }

    void hideRoof()
    {
        roofHidden = true;

        myRenderer.enabled = false;

        foreach(RoofHidingManager r in childRoofs)
        {
            r.parentHidden = true;
        }
    }
    void showRoof()
    {
        roofHidden = false;

        myRenderer.enabled = true;

        foreach(RoofHidingManager r in childRoofs)
        {
            r.parentHidden = false;
        }
    }

}
