using UnityEngine;

public class ShaderLOD : MonoBehaviour {
	// This script, when activated, will attempt to set LOD level for the shadder
	// Such scripts allow scripted control over graphic iportance and and/or other paremeters

	public int shaderLod;
	//Shader we can alter internals of
	public Shader shad;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// This is applied every frame, so changes to shaderLod take effect at runtime and override
		// other writers of either limit.
		Shader.globalMaximumLOD = shaderLod;
		shad.maximumLOD = shaderLod;

	}
}
