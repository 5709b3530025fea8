/*
 * Sets SeeThroughShader as the camera's replacement shader with no tag, so every object uses it,
 * and keeps the stencil after the lighting pass.
 */
using UnityEngine;

public class CameraSeeThroughTest : MonoBehaviour
{
	private void Start()
	{
		this.cam = base.GetComponent<Camera>();
		this.cam.clearStencilAfterLightingPass = false;
		this.cam.SetReplacementShader(this.SeeThroughShader, null);
	}

	public void OnPostRender()
	{
	}

	public Shader SeeThroughShader;

	private Camera cam;
}
