using UnityEngine;

/// <summary>
/// This script reproduces a new camera that is capable of "see through" walls, so that the hero is always visible. 
/// Collision objects are rendered with a shader that visualize only the z-buffer as a flat color.
/// 
/// Another color is used for the hero, for which the shader doesn't write to the z-buffer. In this way, when we 
/// render the image on the main camera, we can set to ignore the z-buffer written values by the objects and we can 
/// replace them with the flat color, creating a very easy and functional see through effect.
/// </summary>
public class CameraSeeThrough : MonoBehaviour {
	/// <summary>
	/// Replacement shader used by this camera. Objects get flat colours and the hero is drawn
	/// without writing depth.
	/// </summary>
	public Shader SeeThroughShader;
    public Camera myCam;

    public Camera gameCam;
    public bool turnOFF=false;
    public bool turnON=false;

	
	void Start () 
	{
		// setting the camera
		myCam = this.GetComponent<Camera> ();
		myCam.clearStencilAfterLightingPass = false;
		myCam.SetReplacementShader (SeeThroughShader, null);	// rendermode setting

        // Expects to sit under the game camera. If the parent has no Camera, Update fails with a
        // null reference.
        gameCam = this.transform.parent.GetComponent<Camera>();
	}	

	void Update () {

        // Copied every frame so this camera's projection keeps matching the game camera, including
        // runtime field-of-view changes.
        myCam.nearClipPlane = gameCam.nearClipPlane;
        myCam.farClipPlane = gameCam.farClipPlane;
        myCam.fieldOfView = gameCam.fieldOfView;

        // One-shot switches that clear themselves once handled. If both are set in one frame,
        // turnON runs last and wins.
        if (turnOFF == true) {
            turnOFF = false;
            myCam.ResetReplacementShader ();
        }
        if (turnON == true) {
            turnON = false;
            myCam.SetReplacementShader (SeeThroughShader, null);
        }
    }
}
