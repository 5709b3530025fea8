/*
 * Instantiates the reset-controls panel prefab and stores a close callback. Pressing Escape adds a
 * fade-out, then runs a 0.2 s linear ease whose completion calls the callback and destroys the
 * panel.
 */
using UnityEngine;

public class ResetControlsGui : MonoBehaviour {

	public delegate void OnClose ();

	OnClose onClose;

	public static ResetControlsGui create(OnClose onClose)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("GuiPrefabs/ResetControlsGui"));
		ResetControlsGui rcg = go.GetComponent<ResetControlsGui>();
		rcg.onClose = onClose;
		return rcg;
	}
	
	void Update () 
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.close();
        }
	}

    void close()
    {
        this.gameObject.AddComponent<UIFadeOut>();
        // Easing from 0 to 0 changes no value and serves only as a 0.2 s delay on the Unity update
        // timer, so the callback fires after the fade.
        Easing.easeFloat(0.0f, 0.0f, 0.2f, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
        {
            this.onClose();
            Destroy(this.gameObject);
        });
    }
}
